// Stand-in for Xamarin.Forms.Maps' Geocoder (not served here): asks the platform's geocoder, which the platform registers on start.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public class Geocoder
    {
        /// <summary>
        /// The platform's reverse geocoder, set by FormsMaps.Init.
        /// </summary>
        public static Func<Position, Task<IEnumerable<string>>> GetAddressesForPositionFuncAsync { get; set; }

        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            if (GetAddressesForPositionFuncAsync == null)
            {
                throw new InvalidOperationException("No platform geocoder: FormsMaps.Init has not run");
            }
            return GetAddressesForPositionFuncAsync(position);
        }
    }
}

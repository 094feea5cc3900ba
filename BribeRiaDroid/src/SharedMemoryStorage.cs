/*
 * Stores plain strings and JSON-serialized Location collections in the app's private
 * shared-preferences file "MyApp", so values persist across launches and every method uses the
 * same key space. The two readers swallow errors and return a fallback. The setters and
 * IsTripInProgress let exceptions reach the caller. The setters use Commit, which writes
 * synchronously before returning.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using BribeRia.Droid;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using Xamarin.Forms;

[assembly: Dependency(typeof(SharedMemoryStorage))]
namespace BribeRia.Droid
{
    public class SharedMemoryStorage : ISharedMemoryStorage
    {       
        private static SharedMemoryStorage instance = null;
        /// <summary>
        /// Created on first access and reused on every later access.
        /// </summary>
        public static SharedMemoryStorage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SharedMemoryStorage();
                }
                return instance;
            }
        }

        public string GetFieldInMemory(string key)
        {
            try
            {
                ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
                // A missing key returns null here, while any exception returns an empty string, so
                // callers can see two different empty results.
                return Convert.ToString(prefs.GetString(key, null));
            }
            catch
            {
                return string.Empty;
            }
        }
        public Collection<Location> GetArrayInMemory(string key)
        {
            try
            {
                ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
                var value = Convert.ToString(prefs.GetString(key, null));
                // For a missing key, DeserializeObject receives null and throws; the exception is
                // caught, so both a missing key and malformed JSON yield null.
                return JsonConvert.DeserializeObject<Collection<Location>>(value);
            }
            catch
            {
                return null;
            }
        }
        public void SetFieldInMemory(string key, string value)
        {            
            ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(key, value);
            editor.Commit();
        }
        public void SetArrayInMemory(string key, Collection<Location> value)
        {
            ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
            ISharedPreferencesEditor editor = prefs.Edit();
            // The whole collection is stored as one JSON string, the form GetArrayInMemory reads
            // back.
            var json = JsonConvert.SerializeObject(value);
            editor.PutString(key, json);
            editor.Commit();
        }
        public bool IsTripInProgress(string key)
        {
            ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);

            // Returns true only for a stored value that Convert.ToBoolean reads as true, such as
            // "True". A missing or empty value gives false, and other text such as "yes" throws
            // FormatException to the caller.
            return (string.IsNullOrEmpty(prefs.GetString(key, null)) || Convert.ToBoolean(prefs.GetString(key, null)) == false) ? false : true;
        }       
    }
}

/*
 * Maps numeric result codes to user-facing message text held in a fixed in-memory table.
 * getEnumKey looks a code up in that table and falls back to the server-error entry when the code
 * is absent. For the already-processed code only, it then extends the text with a phrase chosen by
 * the calling page name and action type. ResultReturn is the plain pair of code and text that the
 * table is built from.
 */
using System.Linq;
using System.Collections.ObjectModel;

namespace BribeRia.HelperClasses
{
    public class ResultCodes
    {
        /// <summary>
        /// Each ResultCodes instance builds its own copy of this table. Lookup is by value, so
        /// entry order would matter only if a code appeared twice, and here each code appears once.
        /// Different codes can still share text: -1 and 0 both read "Success", and 99 and 102 carry
        /// the same error message.
        /// </summary>
        Collection<ResultReturn> codes = new Collection<ResultReturn>()
        {
            new ResultReturn(){ResultCode=0,ResutlDescription="Success"},
            new ResultReturn(){ResultCode=1,ResutlDescription="SLA Exceeded"},
            new ResultReturn(){ResultCode=2,ResutlDescription="Your previous Trip No: {0} started on {1} is already in progress. Please end that to start another trip."},
            new ResultReturn(){ResultCode=3,ResutlDescription="Please start Appropriate trip"},
            new ResultReturn(){ResultCode=4,ResutlDescription="Trip is Aborted"},
            new ResultReturn(){ResultCode=5,ResutlDescription="No Records Found"},
            new ResultReturn(){ResultCode=6,ResutlDescription="Already"},
            new ResultReturn(){ResultCode=7,ResutlDescription="Already Rejected"},
            new ResultReturn(){ResultCode=8,ResutlDescription="Trip is allocated to different cab"},
            new ResultReturn(){ResultCode=98,ResutlDescription="Invalid input data"},
            new ResultReturn(){ResultCode=99,ResutlDescription="Oops !!! something went wrong. \r\n Please try again"},
            new ResultReturn(){ResultCode=100,ResutlDescription="Data not retrieved from server, Please try again"},
            new ResultReturn(){ResultCode=101,ResutlDescription="Session is expired. Please login again with registered mobile number."},
            new ResultReturn(){ResultCode=102,ResutlDescription="Oops !!! something went wrong. \r\n Please try again"},
            new ResultReturn(){ResultCode=104,ResutlDescription="Network connection error. Please try again."},
            new ResultReturn(){ResultCode=103,ResutlDescription="Network Timeout error. Please try again."},
            new ResultReturn(){ResultCode=-1,ResutlDescription="Success"},
            new ResultReturn(){ResultCode=105,ResutlDescription="Please Wait..."},
            new ResultReturn(){ResultCode=106,ResutlDescription="Kindly insert the registered SIM in #Slot1"},
            new ResultReturn(){ResultCode=107,ResutlDescription="To Continue, let your device turn on location, which uses Google's location service"},
            new ResultReturn(){ResultCode=110,ResutlDescription="No GPS connectivity. Please enable and try after sometime"},
            new ResultReturn(){ResultCode=111,ResutlDescription="Drop Trip should start inside the Facility"},
            new ResultReturn(){ResultCode=112,ResutlDescription="Kindly refresh the page"},
            new ResultReturn(){ResultCode=108,ResutlDescription="Please close the app and Login again"},
            new ResultReturn(){ResultCode=109,ResutlDescription="Your Network connection failed to connect"},
            new ResultReturn(){ResultCode=113,ResutlDescription="Successfully logged out."},
            new ResultReturn(){ResultCode=114,ResutlDescription="Distance is currently not available\r\n\r\n 1.Distance computation might be in progress, Please check later.\r\n \r\n (or)\r\n \r\n 2.Due to in-accurate GPS signals distance not available. "},
            new ResultReturn(){ResultCode=115,ResutlDescription="Distance is currently not available\r\n\r\n 1.Due to trip is not executed distance is not available. \r\n \r\n (or)\r\n \r\n 2.Due to in-accurate GPS signals distance not available. "},
            new ResultReturn(){ResultCode=150,ResutlDescription="Server Connection Failed. Please try again."},
            new ResultReturn(){ResultCode=151,ResutlDescription="Your mobile number is not registered with us.Try with a registered number."}
        };

        /// <summary>
        /// Only value selects the base text. actionType and frompage matter solely for the
        /// already-processed code and are otherwise ignored. If the fallback code were ever removed
        /// from the table, First would throw InvalidOperationException for any unknown value.
        /// </summary>
        public  string  getEnumKey(int value, int actionType, string frompage)
        {
            // returns the first occurencd of the matching code; a code the table lacks reads as 102
            string result = (codes.Where(x => x.ResultCode == value).FirstOrDefault() ?? codes.First(x => x.ResultCode == Constants.response_server_error)).ResutlDescription;

            // The base text here is the table entry for this code. If that is the "Already" entry,
            // the phrases below complete it, so RIDEREQUEST with the accept action gives "Already
            // accepted this trip".
            if (value == Constants.response_already_processed_code)
            {
                // Page names are compared by exact, case-sensitive string equality. A null or
                // unrecognised page, or an unlisted action type for a known page, leaves the base
                // text unchanged.
                if (frompage == "TRIPDETAILS")
                {
                    result =result + " started this trip";
                }
                else if (frompage == "RIDEREQUEST")
                {
                    if (actionType == Constants.action_Trip_Accept)
                    {
                        result =result + " accepted this trip";
                    }
                    else if (actionType == Constants.action_Trip_Reject)
                    {
                        result =result + " rejected this trip";
                    }
                }
                else if (frompage == "PROGRESSPAGE")
                {
                    // Boarding actions put "Associate " in front of the text as well as adding a
                    // trailing phrase, while trip end, cancel and panic end only append.
                    if (actionType == Constants.action_Trip_boarding_Checkin)
                    {
                        result = "Associate "+result + " Checked In";
                    }
                    else if (actionType == Constants.action_Trip_boarding_Checkout)
                    {
                        result =  "Associate "+result + " Checked Out";
                    }
                    else if (actionType == Constants.action_Trip_boarding_Noshow)
                    {
                        result = "Associate "+result + " Marked NO SHOW";
                    }
                    else if (actionType == Constants.action_Trip_End)
                    {
                        result =result + " ended this trip";
                    }
                    else if (actionType == Constants.action_Trip_Cancel)
                    {
                        result =result + " cancelled this trip";
                    }
                    else if (actionType == Constants.action_Trip_Panic_End)
                    {
                        result =result + " ended this trip with panic";
                    }
                }
            }
            return result;

        }
    }
  
    /// <summary>
    /// Plain holder for one table row. The description property keeps the spelling
    /// ResutlDescription, and callers must use that name.
    /// </summary>
    public class ResultReturn
    {
        public int ResultCode { get; set; }
        public string ResutlDescription { get; set; }
    }
}

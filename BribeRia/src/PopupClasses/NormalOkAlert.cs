/*
 * A Rg.Plugins.Popup page that shows a message with a green OK button over a dimmed background.
 * The constructor stacks the message label above the button, and setting Topic afterwards puts a
 * bold title label above both. Pressing OK pops the top pop-up and then runs OKButtonCLicked. If
 * the constructor got isClose true, it then calls GetMobileDetails.CloseApplication.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using BribeRia.HelperClasses;
using Rg.Plugins.Popup.Services;

namespace BribeRia.PopupClasses
{
    public class NormalOkAlert : PopupPage
    {
        /// <summary>
        /// Static, so each new alert overwrites it with the value Trim_Text returns for its own
        /// text, while the label shows desc untrimmed.
        /// </summary>
        public static string Desc = string.Empty;
        public static bool isPopupshowing = false; 
        StackLayout popupLayout;
        string topic;

        /// <summary>
        /// Title shown above the message.
        /// </summary>
        public string Topic
        {
            get { return topic; }
            set
            {
                topic = value;
                // The title is only added once the layout exists and the value is non-empty; each
                // such set inserts another label at index 0, so setting Topic twice shows two
                // titles.
                if (popupLayout != null && !string.IsNullOrEmpty(value))
                {
                    popupLayout.Children.Insert(0, new Label { Text = value, FontSize = 20, FontAttributes = FontAttributes.Bold, TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start });
                }
            }
        }

        /// <summary>
        /// The result code the message was built from.
        /// </summary>
        public int resID { get; set; }

        /// <summary>
        /// Runs after OK has closed the pop-up.
        /// </summary>
        public Action OKButtonCLicked { get; set; }

        public NormalOkAlert(string desc,bool isClose = false)
        {
            try
            {
                Desc = CommonUtility.Trim_Text(desc); 
                Button btnSubmit = new Button
                {
                    Text = "OK",
                    BackgroundColor = Color.FromHex("#00b140"),
                    TextColor = Color.White,
                    HeightRequest = 50,
                    WidthRequest = 100,
                    FontSize = 12
                }; 
                btnSubmit.Clicked += (sender, e) =>
                {
                    BtnSubmitOKClicked(sender, e,isClose);
                };
                StackLayout buttonLayout = new StackLayout()
                {
                    Children = { btnSubmit },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent
                };
                popupLayout = new StackLayout()
                {
                    Children = { new Label { Text = desc, FontSize = 18, TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Start }, buttonLayout },
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(10, 10, 10, 10),
                    Margin = 20,
                    Spacing = 20,
                    BackgroundColor = Color.White
                };
                Content = popupLayout;
                BackgroundColor = new Color(0, 0, 0, 0.8);
                // With isClose true, tapping the background does nothing, so only OK dismisses the
                // alert, and that also closes the application.
                CloseWhenBackgroundIsClicked = !isClose;
            }
            catch
            {

            }
        }

        private async void BtnSubmitOKClicked(object sender, EventArgs e,bool isClose)
        {
            try
            {
               // Removes whichever pop-up is on top of the navigation stack, before the callback
               // runs.
               await PopupNavigation.PopAsync();
               OKButtonCLicked?.Invoke();
               
            }
            catch(Exception ex)
            {

            }
            finally
            {
                // Being in finally, the application closes even when the pop or the callback
                // threw.
                if(isClose)
                {
                    GetMobileDetails.CloseApplication();
                }
            }
        }
    }
}

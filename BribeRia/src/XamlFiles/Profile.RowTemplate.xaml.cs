/*
 * Builds in code a list-row template that shows a driver and vehicle profile. The template is a
 * one-column grid of thirteen auto-height rows, and each row is a horizontal stack holding a bold
 * heading, a value label and a thin grey line. LoadDataTemplate assembles the rows through static
 * helpers: CreateRow places a stack in a grid row and adds the line, CreateTitle makes the
 * headings, CreateValue makes labels bound to the row's data, and CreateText makes fixed-text
 * values. Rows 11 and 12 both carry a "Type" heading, and IsOwner and IsDriverOnly on the bound
 * data decide which of them shows.
 */
namespace BribeRia.XamlFiles {
    using Xamarin.Forms;
    
    
    public partial class Profile : global::Xamarin.Forms.ContentPage {
        
        private sealed partial class ProfileRowTemplate {
            
            /// <summary>
            /// Each call builds a fresh view tree and returns it as a ViewCell, so every list row
            /// gets its own labels. The binding paths below resolve against whatever BindingContext
            /// the cell is given.
            /// </summary>
            internal object LoadDataTemplate() {
                var grid = new Grid {
                    HorizontalOptions = LayoutOptions.Fill,
                    RowSpacing = 10,
                    ColumnSpacing = 0
                };
                // Thirteen rows, one for each CreateRow index from 0 to 12. The count and the
                // indices below are kept in step by hand, so a new row needs both changed.
                for (int row = 0; row < 13; row++) {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                }
                // The single star column means each row stack takes the full width of the grid.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                grid.Children.Add(CreateRow(0,
                    CreateTitle("Vehicle Number", LayoutOptions.CenterAndExpand),
                    CreateValue("VehicleNo", LayoutOptions.CenterAndExpand)));

                grid.Children.Add(CreateRow(1,
                    CreateTitle("Driver Name", LayoutOptions.CenterAndExpand),
                    CreateValue("DriverName", LayoutOptions.CenterAndExpand)));

                grid.Children.Add(CreateRow(2,
                    CreateTitle("Driver ID", LayoutOptions.CenterAndExpand),
                    CreateValue("DriverID", LayoutOptions.CenterAndExpand)));

                grid.Children.Add(CreateRow(3,
                    CreateTitle("Mobile No", LayoutOptions.CenterAndExpand),
                    CreateValue("MobileNo", LayoutOptions.CenterAndExpand)));

                grid.Children.Add(CreateRow(4,
                    CreateTitle("License No", LayoutOptions.Center),
                    CreateValue("LicenseNo", LayoutOptions.Center)));

                grid.Children.Add(CreateRow(5,
                    CreateTitle("Driver Experience", LayoutOptions.Center),
                    CreateValue("DriverExperience", LayoutOptions.Center)));

                // Built inline rather than through CreateValue, so HorizontalOptions keeps its
                // default instead of FillAndExpand.
                var badgeNumber = new Label {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                badgeNumber.SetBinding(Label.TextProperty, "BadgeNumber");
                grid.Children.Add(CreateRow(6,
                    CreateTitle("Badge Number", LayoutOptions.CenterAndExpand),
                    badgeNumber));

                // Unlike the other value labels, this one sets no FontSize, so it renders at the
                // default label size rather than Small.
                var licenseExpiry = new Label {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.Black
                };
                licenseExpiry.SetBinding(Label.TextProperty, "DriverLicenseExpiry");
                grid.Children.Add(CreateRow(7,
                    CreateTitle("Driver License Expiry", LayoutOptions.CenterAndExpand),
                    licenseExpiry));

                grid.Children.Add(CreateRow(8,
                    CreateTitle("Driver DOB", LayoutOptions.CenterAndExpand),
                    CreateValue("DriverDOB", LayoutOptions.CenterAndExpand)));

                grid.Children.Add(CreateRow(9,
                    CreateTitle("Vendor Name", LayoutOptions.CenterAndExpand),
                    CreateValue("VendorName", LayoutOptions.CenterAndExpand)));

                var badgeExpiryTitle = CreateTitle("Driver Badge Expiry", LayoutOptions.CenterAndExpand);
                Grid.SetColumnSpan(badgeExpiryTitle, 2);
                grid.Children.Add(CreateRow(10,
                    badgeExpiryTitle,
                    CreateValue("DriverBadgeExpiry", LayoutOptions.CenterAndExpand)));

                var ownerTitle = CreateTitle("Type", LayoutOptions.CenterAndExpand);
                Grid.SetColumnSpan(ownerTitle, 2);
                // The visibility binding sits on the whole row stack, so the heading, the fixed
                // text and the divider hide together. If IsOwner and IsDriverOnly are both true,
                // both Type rows show; if both are false, neither does.
                var ownerRow = CreateRow(11, ownerTitle, CreateText("Driver And Owner"));
                ownerRow.SetBinding(VisualElement.IsVisibleProperty, "IsOwner");
                grid.Children.Add(ownerRow);

                var driverOnlyTitle = CreateTitle("Type", LayoutOptions.CenterAndExpand);
                Grid.SetColumnSpan(driverOnlyTitle, 2);
                var driverOnlyRow = CreateRow(12, driverOnlyTitle, CreateText("Driver Only"));
                driverOnlyRow.SetBinding(VisualElement.IsVisibleProperty, "IsDriverOnly");
                grid.Children.Add(driverOnlyRow);

                // The padding is 10 on the left, 10 on top, 5 on the right and 10 at the bottom.
                var content = new StackLayout {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(10, 10, 5, 10)
                };
                content.Children.Add(grid);

                return new ViewCell { View = content };
            }

            /// <summary>
            /// The row index is set on the stack, not on the labels, because the stack is the
            /// grid's direct child. Title, value and divider are added in that order.
            /// </summary>
            private static StackLayout CreateRow(int row, Label title, Label value) {
                var stack = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(stack, row);
                stack.Children.Add(title);
                stack.Children.Add(value);
                stack.Children.Add(new BoxView {
                    Color = new Color(0.839215695858002, 0.839215695858002, 0.839215695858002, 1),
                    HeightRequest = 0.5,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                });
                return stack;
            }

            /// <summary>
            /// Headings use fixed text at Medium size, bold and in a blue tone. The caller picks
            /// the vertical alignment so that a row's heading can match its value.
            /// </summary>
            private static Label CreateTitle(string text, LayoutOptions verticalOptions) {
                return new Label {
                    VerticalOptions = verticalOptions,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = new Color(0, 0.2, 0.627450980392157, 1),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    Text = text
                };
            }

            /// <summary>
            /// Sets the label's Text through a binding on the given path instead of assigning it
            /// directly, so the text follows the cell's bound data.
            /// </summary>
            private static Label CreateValue(string path, LayoutOptions verticalOptions) {
                var label = new Label {
                    VerticalOptions = verticalOptions,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                label.SetBinding(Label.TextProperty, path);
                return label;
            }

            /// <summary>
            /// Gives the same look as CreateValue but with fixed text and CenterAndExpand
            /// alignment; the Type rows use it for values that need no binding.
            /// </summary>
            private static Label CreateText(string text) {
                return new Label {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Text = text
                };
            }
        }
    }
}

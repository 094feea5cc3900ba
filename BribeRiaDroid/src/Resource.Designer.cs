#pragma warning disable 1591

namespace BribeRia.Droid
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource
    {
        
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Array
        {
            
            // aapt resource value: 0x7F0A0000
            public const int refresh_colors = 2131361792;
            
            static Array()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Array()
            {
            }
        }
        
        public partial class Color
        {
            
            // aapt resource value: 0x7F0B0000
            public const int colorAccent = 2131427328;
            
            // aapt resource value: 0x7F0B0001
            public const int colorPrimary = 2131427329;
            
            // aapt resource value: 0x7F0B0002
            public const int colorPrimaryDark = 2131427330;
            
            // aapt resource value: 0x7F0B0003
            public const int colorSecondaryDark = 2131427331;
            
            static Color()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color()
            {
            }
        }
        
        public partial class Drawable
        {
            
            // aapt resource value: 0x7F020000
            public const int allerex = 2130837504;
            
            // aapt resource value: 0x7F020001
            public const int arrivalicon = 2130837505;
            
            // aapt resource value: 0x7F020002
            public const int arrow1 = 2130837506;
            
            // aapt resource value: 0x7F020003
            public const int backbtn = 2130837507;
            
            // aapt resource value: 0x7F020004
            public const int call = 2130837508;
            
            // aapt resource value: 0x7F020005
            public const int cancel = 2130837509;
            
            // aapt resource value: 0x7F020006
            public const int caricon = 2130837510;
            
            // aapt resource value: 0x7F020007
            public const int departingicon = 2130837511;
            
            // aapt resource value: 0x7F020008
            public const int dottedline = 2130837512;
            
            // aapt resource value: 0x7F020009
            public const int drivericon = 2130837513;
            
            // aapt resource value: 0x7F02000A
            public const int eight = 2130837514;
            
            // aapt resource value: 0x7F02000B
            public const int eighteen = 2130837515;
            
            // aapt resource value: 0x7F02000C
            public const int eleven = 2130837516;
            
            // aapt resource value: 0x7F02000D
            public const int escorts = 2130837517;
            
            // aapt resource value: 0x7F02000E
            public const int facility = 2130837518;
            
            // aapt resource value: 0x7F02000F
            public const int fifteen = 2130837519;
            
            // aapt resource value: 0x7F020010
            public const int fifty = 2130837520;
            
            // aapt resource value: 0x7F020011
            public const int five = 2130837521;
            
            // aapt resource value: 0x7F020012
            public const int four = 2130837522;
            
            // aapt resource value: 0x7F020013
            public const int fourteen = 2130837523;
            
            // aapt resource value: 0x7F020014
            public const int fourty = 2130837524;
            
            // aapt resource value: 0x7F020015
            public const int fourtyeight = 2130837525;
            
            // aapt resource value: 0x7F020016
            public const int fourtyfive = 2130837526;
            
            // aapt resource value: 0x7F020017
            public const int fourtyfour = 2130837527;
            
            // aapt resource value: 0x7F020018
            public const int fourtynine = 2130837528;
            
            // aapt resource value: 0x7F020019
            public const int fourtyone = 2130837529;
            
            // aapt resource value: 0x7F02001A
            public const int fourtyseven = 2130837530;
            
            // aapt resource value: 0x7F02001B
            public const int fourtysix = 2130837531;
            
            // aapt resource value: 0x7F02001C
            public const int fourtythree = 2130837532;
            
            // aapt resource value: 0x7F02001D
            public const int fourtytwo = 2130837533;
            
            // aapt resource value: 0x7F02001E
            public const int greencircle = 2130837534;
            
            // aapt resource value: 0x7F02001F
            public const int info = 2130837535;
            
            // aapt resource value: 0x7F020020
            public const int infoicon = 2130837536;
            
            // aapt resource value: 0x7F020021
            public const int locationfinal = 2130837537;
            
            // aapt resource value: 0x7F020022
            public const int navigation = 2130837538;
            
            // aapt resource value: 0x7F020023
            public const int nine = 2130837539;
            
            // aapt resource value: 0x7F020024
            public const int nineteen = 2130837540;
            
            // aapt resource value: 0x7F020025
            public const int oatOne = 2130837541;
            
            // aapt resource value: 0x7F020026
            public const int one = 2130837542;
            
            // aapt resource value: 0x7F020027
            public const int profile = 2130837543;
            
            // aapt resource value: 0x7F020028
            public const int redcircle = 2130837544;
            
            // aapt resource value: 0x7F020029
            public const int scheduled = 2130837545;
            
            // aapt resource value: 0x7F02002A
            public const int seven = 2130837546;
            
            // aapt resource value: 0x7F02002B
            public const int seventeen = 2130837547;
            
            // aapt resource value: 0x7F0201A4
            public const int shadow = 2130837924;
            
            // aapt resource value: 0x7F02002C
            public const int signout = 2130837548;
            
            // aapt resource value: 0x7F02002D
            public const int six = 2130837549;
            
            // aapt resource value: 0x7F02002E
            public const int sixteen = 2130837550;
            
            // aapt resource value: 0x7F02002F
            public const int specifics = 2130837551;
            
            // aapt resource value: 0x7F020030
            public const int ten = 2130837552;
            
            // aapt resource value: 0x7F020031
            public const int thirteen = 2130837553;
            
            // aapt resource value: 0x7F020032
            public const int thirty = 2130837554;
            
            // aapt resource value: 0x7F020033
            public const int thirtyeight = 2130837555;
            
            // aapt resource value: 0x7F020034
            public const int thirtyfive = 2130837556;
            
            // aapt resource value: 0x7F020035
            public const int thirtyfour = 2130837557;
            
            // aapt resource value: 0x7F020036
            public const int thirtynine = 2130837558;
            
            // aapt resource value: 0x7F020037
            public const int thirtyone = 2130837559;
            
            // aapt resource value: 0x7F020038
            public const int thirtyseven = 2130837560;
            
            // aapt resource value: 0x7F020039
            public const int thirtysix = 2130837561;
            
            // aapt resource value: 0x7F02003A
            public const int thirtythree = 2130837562;
            
            // aapt resource value: 0x7F02003B
            public const int thirtytwo = 2130837563;
            
            // aapt resource value: 0x7F02003C
            public const int three = 2130837564;
            
            // aapt resource value: 0x7F02003D
            public const int twelve = 2130837565;
            
            // aapt resource value: 0x7F02003E
            public const int twenty = 2130837566;
            
            // aapt resource value: 0x7F02003F
            public const int twentyeight = 2130837567;
            
            // aapt resource value: 0x7F020040
            public const int twentyfive = 2130837568;
            
            // aapt resource value: 0x7F020041
            public const int twentyfour = 2130837569;
            
            // aapt resource value: 0x7F020042
            public const int twentynine = 2130837570;
            
            // aapt resource value: 0x7F020043
            public const int twentyone = 2130837571;
            
            // aapt resource value: 0x7F020044
            public const int twentyseven = 2130837572;
            
            // aapt resource value: 0x7F020045
            public const int twentysix = 2130837573;
            
            // aapt resource value: 0x7F020046
            public const int twentythree = 2130837574;
            
            // aapt resource value: 0x7F020047
            public const int twentytwo = 2130837575;
            
            // aapt resource value: 0x7F020048
            public const int two = 2130837576;
            
            static Drawable()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable()
            {
            }
        }
        
        public partial class Layout
        {
            
            // aapt resource value: 0x7F030000
            public const int Tabbar = 2130903040;
            
            // aapt resource value: 0x7F030001
            public const int Toolbar = 2130903041;
            
            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout()
            {
            }
        }
        
        public partial class String
        {
            
            // aapt resource value: 0x7F0C0000
            public const int app_name = 2131492864;
            
            // aapt resource value: 0x7F0C0001
            public const int geofence_not_available = 2131492865;
            
            // aapt resource value: 0x7F0C0002
            public const int geofence_status_unknown = 2131492866;
            
            // aapt resource value: 0x7F0C0003
            public const int geofence_too_many_geofences = 2131492867;
            
            // aapt resource value: 0x7F0C0004
            public const int geofence_too_many_pending_intents = 2131492868;
            
            // aapt resource value: 0x7F0C0005
            public const int google_app_id = 2131492869;
            
            // aapt resource value: 0x7F0C0006
            public const int google_gcm_senderid = 2131492870;
            
            static String()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String()
            {
            }
        }
        
        public partial class Style
        {
            
            // aapt resource value: 0x7F0D0000
            public const int MainTheme = 2131558400;
            
            // aapt resource value: 0x7F0D0001
            public const int MainTheme_Base = 2131558401;
            
            // aapt resource value: 0x7F0D0002
            public const int Theme_Splash = 2131558402;
            
            static Style()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style()
            {
            }
        }
        
        public partial class Styleable
        {
            
            public static int[] ActionBar;
            
            public static int[] ActionBarLayout;
            
            public static int[] ActionMenuItemView;
            
            public static int[] ActionMode;
            
            public static int[] ActivityChooserView;
            
            public static int[] AlertDialog;
            
            public static int[] AppBarLayout;
            
            public static int[] AppBarLayoutStates;
            
            public static int[] AppBarLayout_Layout;
            
            public static int[] AppCompatImageView;
            
            public static int[] AppCompatSeekBar;
            
            public static int[] AppCompatTextHelper;
            
            public static int[] AppCompatTextView;
            
            public static int[] AppCompatTheme;
            
            public static int[] BottomNavigationView;
            
            public static int[] BottomSheetBehavior_Layout;
            
            public static int[] ButtonBarLayout;
            
            public static int[] CardView;
            
            public static int[] CollapsingToolbarLayout;
            
            public static int[] CollapsingToolbarLayout_Layout;
            
            public static int[] ColorStateListItem;
            
            public static int[] CompoundButton;
            
            public static int[] CoordinatorLayout;
            
            public static int[] CoordinatorLayout_Layout;
            
            public static int[] DesignTheme;
            
            public static int[] DrawerArrowToggle;
            
            public static int[] FloatingActionButton;
            
            public static int[] FloatingActionButton_Behavior_Layout;
            
            public static int[] FontFamily;
            
            public static int[] FontFamilyFont;
            
            public static int[] ForegroundLinearLayout;
            
            public static int[] LinearLayoutCompat;
            
            public static int[] LinearLayoutCompat_Layout;
            
            public static int[] ListPopupWindow;
            
            public static int[] LoadingImageView;
            
            public static int[] MapAttrs;
            
            public static int[] MediaRouteButton;
            
            public static int[] MenuGroup;
            
            public static int[] MenuItem;
            
            public static int[] MenuView;
            
            public static int[] NavigationView;
            
            public static int[] PopupWindow;
            
            public static int[] PopupWindowBackgroundState;
            
            public static int[] RecycleListView;
            
            public static int[] RecyclerView;
            
            public static int[] ScrimInsetsFrameLayout;
            
            public static int[] ScrollingViewBehavior_Layout;
            
            public static int[] SearchView;
            
            public static int[] SignInButton;
            
            public static int[] SnackbarLayout;
            
            public static int[] Spinner;
            
            public static int[] SwitchCompat;
            
            public static int[] TabItem;
            
            public static int[] TabLayout;
            
            public static int[] TextAppearance;
            
            public static int[] TextInputLayout;
            
            public static int[] Toolbar;
            
            public static int[] View;
            
            public static int[] ViewBackgroundHelper;
            
            public static int[] ViewStubCompat;
            
            static Styleable()
            {
                ActionBar = new int[] {
                        2130772032,
                        2130772034,
                        2130772035,
                        2130772036,
                        2130772037,
                        2130772038,
                        2130772039,
                        2130772040,
                        2130772041,
                        2130772042,
                        2130772043,
                        2130772044,
                        2130772045,
                        2130772046,
                        2130772047,
                        2130772048,
                        2130772049,
                        2130772050,
                        2130772051,
                        2130772052,
                        2130772053,
                        2130772054,
                        2130772055,
                        2130772056,
                        2130772057,
                        2130772058,
                        2130772059,
                        2130772060,
                        2130772130};
                
                ActionBarLayout = new int[] {
                        16842931};
                
                ActionMenuItemView = new int[] {
                        16843071};
                
                ActionMode = new int[] {
                        2130772032,
                        2130772038,
                        2130772039,
                        2130772043,
                        2130772045,
                        2130772061};
                
                ActivityChooserView = new int[] {
                        2130772062,
                        2130772063};
                
                AlertDialog = new int[] {
                        16842994,
                        2130772064,
                        2130772065,
                        2130772066,
                        2130772067,
                        2130772068,
                        2130772069};
                
                AppBarLayout = new int[] {
                        16842964,
                        16843919,
                        16844096,
                        2130772059,
                        2130772277};
                
                AppBarLayoutStates = new int[] {
                        2130772278,
                        2130772279};
                
                AppBarLayout_Layout = new int[] {
                        2130772280,
                        2130772281};
                
                AppCompatImageView = new int[] {
                        16843033,
                        2130772070,
                        2130772071,
                        2130772072};
                
                AppCompatSeekBar = new int[] {
                        16843074,
                        2130772073,
                        2130772074,
                        2130772075};
                
                AppCompatTextHelper = new int[] {
                        16842804,
                        16843117,
                        16843118,
                        16843119,
                        16843120,
                        16843666,
                        16843667};
                
                AppCompatTextView = new int[] {
                        16842804,
                        2130772076,
                        2130772077,
                        2130772078,
                        2130772079,
                        2130772080,
                        2130772081,
                        2130772082};
                
                AppCompatTheme = new int[] {
                        16842839,
                        16842926,
                        2130772083,
                        2130772084,
                        2130772085,
                        2130772086,
                        2130772087,
                        2130772088,
                        2130772089,
                        2130772090,
                        2130772091,
                        2130772092,
                        2130772093,
                        2130772094,
                        2130772095,
                        2130772096,
                        2130772097,
                        2130772098,
                        2130772099,
                        2130772100,
                        2130772101,
                        2130772102,
                        2130772103,
                        2130772104,
                        2130772105,
                        2130772106,
                        2130772107,
                        2130772108,
                        2130772109,
                        2130772110,
                        2130772111,
                        2130772112,
                        2130772113,
                        2130772114,
                        2130772115,
                        2130772116,
                        2130772117,
                        2130772118,
                        2130772119,
                        2130772120,
                        2130772121,
                        2130772122,
                        2130772123,
                        2130772124,
                        2130772125,
                        2130772126,
                        2130772127,
                        2130772128,
                        2130772129,
                        2130772130,
                        2130772131,
                        2130772132,
                        2130772133,
                        2130772134,
                        2130772135,
                        2130772136,
                        2130772137,
                        2130772138,
                        2130772139,
                        2130772140,
                        2130772141,
                        2130772142,
                        2130772143,
                        2130772144,
                        2130772145,
                        2130772146,
                        2130772147,
                        2130772148,
                        2130772149,
                        2130772150,
                        2130772151,
                        2130772152,
                        2130772153,
                        2130772154,
                        2130772155,
                        2130772156,
                        2130772157,
                        2130772158,
                        2130772159,
                        2130772160,
                        2130772161,
                        2130772162,
                        2130772163,
                        2130772164,
                        2130772165,
                        2130772166,
                        2130772167,
                        2130772168,
                        2130772169,
                        2130772170,
                        2130772171,
                        2130772172,
                        2130772173,
                        2130772174,
                        2130772175,
                        2130772176,
                        2130772177,
                        2130772178,
                        2130772179,
                        2130772180,
                        2130772181,
                        2130772182,
                        2130772183,
                        2130772184,
                        2130772185,
                        2130772186,
                        2130772187,
                        2130772188,
                        2130772189,
                        2130772190,
                        2130772191,
                        2130772192,
                        2130772193,
                        2130772194,
                        2130772195,
                        2130772196,
                        2130772197,
                        2130772198,
                        2130772199};
                
                BottomNavigationView = new int[] {
                        2130772059,
                        2130772320,
                        2130772321,
                        2130772322,
                        2130772323};
                
                BottomSheetBehavior_Layout = new int[] {
                        2130772282,
                        2130772283,
                        2130772284};
                
                ButtonBarLayout = new int[] {
                        2130772200};
                
                CardView = new int[] {
                        16843071,
                        16843072,
                        2130772020,
                        2130772021,
                        2130772022,
                        2130772023,
                        2130772024,
                        2130772025,
                        2130772026,
                        2130772027,
                        2130772028,
                        2130772029,
                        2130772030};
                
                CollapsingToolbarLayout = new int[] {
                        2130772034,
                        2130772285,
                        2130772286,
                        2130772287,
                        2130772288,
                        2130772289,
                        2130772290,
                        2130772291,
                        2130772292,
                        2130772293,
                        2130772294,
                        2130772295,
                        2130772296,
                        2130772297,
                        2130772298,
                        2130772299};
                
                CollapsingToolbarLayout_Layout = new int[] {
                        2130772300,
                        2130772301};
                
                ColorStateListItem = new int[] {
                        16843173,
                        16843551,
                        2130772201};
                
                CompoundButton = new int[] {
                        16843015,
                        2130772202,
                        2130772203};
                
                CoordinatorLayout = new int[] {
                        2130772302,
                        2130772303};
                
                CoordinatorLayout_Layout = new int[] {
                        16842931,
                        2130772304,
                        2130772305,
                        2130772306,
                        2130772307,
                        2130772308,
                        2130772309};
                
                DesignTheme = new int[] {
                        2130772310,
                        2130772311,
                        2130772312};
                
                DrawerArrowToggle = new int[] {
                        2130772204,
                        2130772205,
                        2130772206,
                        2130772207,
                        2130772208,
                        2130772209,
                        2130772210,
                        2130772211};
                
                FloatingActionButton = new int[] {
                        2130772059,
                        2130772275,
                        2130772276,
                        2130772313,
                        2130772314,
                        2130772315,
                        2130772316,
                        2130772317};
                
                FloatingActionButton_Behavior_Layout = new int[] {
                        2130772318};
                
                FontFamily = new int[] {
                        2130772359,
                        2130772360,
                        2130772361,
                        2130772362,
                        2130772363,
                        2130772364};
                
                FontFamilyFont = new int[] {
                        2130772365,
                        2130772366,
                        2130772367};
                
                ForegroundLinearLayout = new int[] {
                        16843017,
                        16843264,
                        2130772319};
                
                LinearLayoutCompat = new int[] {
                        16842927,
                        16842948,
                        16843046,
                        16843047,
                        16843048,
                        2130772042,
                        2130772212,
                        2130772213,
                        2130772214};
                
                LinearLayoutCompat_Layout = new int[] {
                        16842931,
                        16842996,
                        16842997,
                        16843137};
                
                ListPopupWindow = new int[] {
                        16843436,
                        16843437};
                
                LoadingImageView = new int[] {
                        2130771991,
                        2130771992,
                        2130771993};
                
                MapAttrs = new int[] {
                        2130771968,
                        2130771969,
                        2130771970,
                        2130771971,
                        2130771972,
                        2130771973,
                        2130771974,
                        2130771975,
                        2130771976,
                        2130771977,
                        2130771978,
                        2130771979,
                        2130771980,
                        2130771981,
                        2130771982,
                        2130771983,
                        2130771984,
                        2130771985,
                        2130771986,
                        2130771987,
                        2130771988,
                        2130771989,
                        2130771990};
                
                MediaRouteButton = new int[] {
                        16843071,
                        16843072,
                        2130772018,
                        2130772019};
                
                MenuGroup = new int[] {
                        16842766,
                        16842960,
                        16843156,
                        16843230,
                        16843231,
                        16843232};
                
                MenuItem = new int[] {
                        16842754,
                        16842766,
                        16842960,
                        16843014,
                        16843156,
                        16843230,
                        16843231,
                        16843233,
                        16843234,
                        16843235,
                        16843236,
                        16843237,
                        16843375,
                        2130772215,
                        2130772216,
                        2130772217,
                        2130772218,
                        2130772219,
                        2130772220,
                        2130772221,
                        2130772222,
                        2130772223,
                        2130772224};
                
                MenuView = new int[] {
                        16842926,
                        16843052,
                        16843053,
                        16843054,
                        16843055,
                        16843056,
                        16843057,
                        2130772225,
                        2130772226};
                
                NavigationView = new int[] {
                        16842964,
                        16842973,
                        16843039,
                        2130772059,
                        2130772320,
                        2130772321,
                        2130772322,
                        2130772323,
                        2130772324,
                        2130772325};
                
                PopupWindow = new int[] {
                        16843126,
                        16843465,
                        2130772227};
                
                PopupWindowBackgroundState = new int[] {
                        2130772228};
                
                RecycleListView = new int[] {
                        2130772229,
                        2130772230};
                
                RecyclerView = new int[] {
                        16842948,
                        16842993,
                        2130771997,
                        2130771998,
                        2130771999,
                        2130772000,
                        2130772001,
                        2130772002,
                        2130772003,
                        2130772004,
                        2130772005};
                
                ScrimInsetsFrameLayout = new int[] {
                        2130772326};
                
                ScrollingViewBehavior_Layout = new int[] {
                        2130772327};
                
                SearchView = new int[] {
                        16842970,
                        16843039,
                        16843296,
                        16843364,
                        2130772231,
                        2130772232,
                        2130772233,
                        2130772234,
                        2130772235,
                        2130772236,
                        2130772237,
                        2130772238,
                        2130772239,
                        2130772240,
                        2130772241,
                        2130772242,
                        2130772243};
                
                SignInButton = new int[] {
                        2130771994,
                        2130771995,
                        2130771996};
                
                SnackbarLayout = new int[] {
                        16843039,
                        2130772059,
                        2130772328};
                
                Spinner = new int[] {
                        16842930,
                        16843126,
                        16843131,
                        16843362,
                        2130772060};
                
                SwitchCompat = new int[] {
                        16843044,
                        16843045,
                        16843074,
                        2130772244,
                        2130772245,
                        2130772246,
                        2130772247,
                        2130772248,
                        2130772249,
                        2130772250,
                        2130772251,
                        2130772252,
                        2130772253,
                        2130772254};
                
                TabItem = new int[] {
                        16842754,
                        16842994,
                        16843087};
                
                TabLayout = new int[] {
                        2130772329,
                        2130772330,
                        2130772331,
                        2130772332,
                        2130772333,
                        2130772334,
                        2130772335,
                        2130772336,
                        2130772337,
                        2130772338,
                        2130772339,
                        2130772340,
                        2130772341,
                        2130772342,
                        2130772343,
                        2130772344};
                
                TextAppearance = new int[] {
                        16842901,
                        16842902,
                        16842903,
                        16842904,
                        16842906,
                        16842907,
                        16843105,
                        16843106,
                        16843107,
                        16843108,
                        16843692,
                        2130772076,
                        2130772082};
                
                TextInputLayout = new int[] {
                        16842906,
                        16843088,
                        2130772345,
                        2130772346,
                        2130772347,
                        2130772348,
                        2130772349,
                        2130772350,
                        2130772351,
                        2130772352,
                        2130772353,
                        2130772354,
                        2130772355,
                        2130772356,
                        2130772357,
                        2130772358};
                
                Toolbar = new int[] {
                        16842927,
                        16843072,
                        2130772034,
                        2130772037,
                        2130772041,
                        2130772053,
                        2130772054,
                        2130772055,
                        2130772056,
                        2130772057,
                        2130772058,
                        2130772060,
                        2130772255,
                        2130772256,
                        2130772257,
                        2130772258,
                        2130772259,
                        2130772260,
                        2130772261,
                        2130772262,
                        2130772263,
                        2130772264,
                        2130772265,
                        2130772266,
                        2130772267,
                        2130772268,
                        2130772269,
                        2130772270,
                        2130772271};
                
                View = new int[] {
                        16842752,
                        16842970,
                        2130772272,
                        2130772273,
                        2130772274};
                
                ViewBackgroundHelper = new int[] {
                        16842964,
                        2130772275,
                        2130772276};
                
                ViewStubCompat = new int[] {
                        16842960,
                        16842994,
                        16842995};
                
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable()
            {
            }
        }
    }
}
#pragma warning restore 1591

/*
 * Builds the app's resource dictionary in code and assigns it to Resources last: a page style
 * disabling debug rainbows, named colors, converters, and brushes and label styles that read
 * earlier entries, so additions must keep their order.
 */
using Xamarin.Forms;
using Xamarin.Forms.DebugRainbows;
using IntranetAlvatec.Converters;

namespace IntranetAlvatec
{
    public partial class App : Application
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var pageStyle = new Style(typeof(ContentPage)) { ApplyToDerivedTypes = true };
            pageStyle.Setters.Add(new Setter { Property = DebugRainbow.ShowColorsProperty, Value = false });
            resources.Add(pageStyle);

            resources.Add("app_title", Color.FromHex("#EFC400"));
            resources.Add("app_subtitle", Color.FromHex("#E6000000"));
            resources.Add("background_timetable_yellow_label", Color.FromHex("#80FFD102"));
            resources.Add("black", Color.FromHex("#000000"));
            resources.Add("chart_light_grey", Color.FromHex("#EBEBEB"));
            resources.Add("chart_paysheet_positive_gross", Color.FromHex("#FFD102"));
            resources.Add("chart_paysheet_negative_gross", Color.FromHex("#D0021B"));
            resources.Add("chart_paysheet_retained", Color.FromHex("#808080"));
            resources.Add("chart_paysheet_dashed_line", Color.FromHex("#E0E0E0"));
            resources.Add("colorPrimaryBrightness", Color.FromHex("#FDF4CB"));
            resources.Add("greyish", Color.FromHex("#B9B9B9"));
            resources.Add("greyish_brown", Color.FromHex("#4C4C4C"));
            resources.Add("grey_background", Color.FromHex("#E6E6E6"));
            resources.Add("grey_edittext", Color.FromHex("#F1F1F1"));
            resources.Add("lightGrey", Color.FromHex("#ABABAB"));
            resources.Add("ic_launcher_background", Color.FromHex("#FFD102"));
            resources.Add("indicator_no_selected_dot", Color.FromHex("#DCDCDC"));
            resources.Add("indicator_last_dot", Color.FromHex("#9B9B9B"));
            resources.Add("incident_approved", Color.FromHex("#55D846"));
            resources.Add("incident_denied", Color.FromHex("#D0021B"));
            resources.Add("incident_review", Color.FromHex("#4688D8"));
            resources.Add("incident_done_background", Color.FromHex("#EEEEEE"));
            resources.Add("my_comment_background", Color.FromHex("#FDF4CB"));
            resources.Add("my_uniforms_background", Color.FromHex("#EEEEEE"));
            resources.Add("loading_background", Color.FromHex("#E5000000"));
            resources.Add("showcase_background", Color.FromHex("#80000000"));
            resources.Add("sunflower_yellow", Color.FromHex("#FFD102"));
            resources.Add("sunflower_yellow_disabled", Color.FromHex("#AFC6A201"));
            resources.Add("timetable_background", Color.FromHex("#EEEEEE"));
            resources.Add("timetable_work_background", Color.FromHex("#4C4C4C"));
            resources.Add("timetable_sickness_background", Color.FromHex("#D0D0D0"));
            resources.Add("timetable_absenteeism_background", Color.FromHex("#000000"));
            resources.Add("timetable_holidays_background", Color.FromHex("#FFD102"));
            resources.Add("timetable_unknown_background", Color.FromHex("#D0D0D0"));
            resources.Add("timetable_work_text", Color.FromHex("#FFD102"));
            resources.Add("timetable_sickness_text", Color.FromHex("#000000"));
            resources.Add("timetable_absenteeism_text", Color.FromHex("#F6F6F6"));
            resources.Add("timetable_unknown_text", Color.FromHex("#F6F6F6"));
            resources.Add("timetable_holidays_text", Color.FromHex("#000000"));
            resources.Add("timetable_work", Color.FromHex("#4C4C4C"));
            resources.Add("timetable_sickness", Color.FromHex("#D0D0D0"));
            resources.Add("timetable_absenteeism", Color.FromHex("#000000"));
            resources.Add("timetable_holidays", Color.FromHex("#FFD102"));
            resources.Add("timetable_week_background", Color.FromHex("#E0E0E0"));
            resources.Add("translucent_greyish_brown", Color.FromHex("#794C4C4C"));
            resources.Add("translucent_Color", Color.FromHex("#12000000"));
            resources.Add("translucent_black", Color.FromHex("#80000000"));
            resources.Add("yellow_text", Color.FromHex("#EFC400"));
            resources.Add("warm_grey", Color.FromHex("#808080"));
            resources.Add("warm_grey_brightness", Color.FromHex("#C7C7C7"));
            resources.Add("white", Color.FromHex("#F6F6F6"));
            resources.Add("page_background", Color.FromHex("#EFEFEF"));
            resources.Add("horarioDetailPage", Color.FromHex("#78CBCF"));
            resources.Add("cuadranteTrabajo", Color.FromHex("#000000"));
            resources.Add("cuadranteVacaciones", Color.FromHex("#FFD105"));
            resources.Add("cuadranteIncapacidadTemporal", Color.FromHex("#F3813C"));
            resources.Add("cuadranteOtrasAusencias", Color.FromHex("#78CBCF"));
            resources.Add("cuadranteDisponibilidad", Color.FromHex("#00DA63"));
            resources.Add("nominaDevengo", Color.FromHex("#F3813C"));
            resources.Add("nominaRetenido", Color.FromHex("#78CBCF"));
            resources.Add("nominaNormal", Color.FromHex("#FFD105"));
            resources.Add("nominaExtra", Color.FromHex("#78CBCF"));
            resources.Add("nominaOtras", Color.FromHex("#F3813C"));

            resources.Add("ImageLoader", new ImageLoaderConverter());
            resources.Add("inverseBooleanConverter", new InverseBooleanConverter());

            resources.Add("annotation", Color.FromHex("#9D9FA2"));
            resources.Add("corporate", Color.FromHex("#F2AA00"));
            resources.Add("quoted", Color.FromHex("#969595"));

            resources.Add("annotationBrush", new SolidColorBrush { Color = (Color)resources["annotation"] });
            resources.Add("blackBrush", new SolidColorBrush { Color = (Color)resources["black"] });
            resources.Add("corporateBrush", new SolidColorBrush { Color = (Color)resources["corporate"] });
            resources.Add("quotedBrush", new SolidColorBrush { Color = (Color)resources["quoted"] });
            resources.Add("whiteBrush", new SolidColorBrush { Color = (Color)resources["white"] });

            var black = (Color)resources["black"];
            var corporate = (Color)resources["corporate"];

            resources.Add("buttonText", CreateLabelStyle("Poppins-Bold", 16, Color.Black));
            resources.Add("labelActionTitle", CreateLabelStyle("Poppins-Bold", 17, Color.Black));
            resources.Add("labelBoldTitle", CreateLabelStyle("OpenSans-SemiBold", 17, Color.Black));
            resources.Add("labelBoldValue", CreateLabelStyle("Poppins-Bold", 11, Color.Black));
            resources.Add("labelColorTitle", CreateLabelStyle("Poppins-Bold", 16, corporate));
            resources.Add("labelDescription", CreateLabelStyle("Poppins-Light", 14, lineHeight: 19));
            resources.Add("labelDescriptionBold", CreateLabelStyle("OpenSans-Bold", 16));
            resources.Add("labelFieldName", CreateLabelStyle("Poppins-Bold", 14, Color.Black));
            resources.Add("labelHightRegular", CreateLabelStyle("OpenSans-Regular", 18));
            resources.Add("labelImportantText", CreateLabelStyle("Poppins-Bold", 12));
            resources.Add("labelSectionValue", CreateLabelStyle("Poppins-Light", 17, black));
            resources.Add("labelItemTitle", CreateLabelStyle("Poppins-SemiBold", 18, black));
            resources.Add("labelPushColorTitle", CreateLabelStyle("Poppins-Bold", 12));
            resources.Add("labelPushDescription", CreateLabelStyle("OpenSans-Regular", 14));
            resources.Add("labelPushPrimaryButton", CreateLabelStyle("Poppins-Bold", 12));
            resources.Add("labelPushTitle", CreateLabelStyle("Poppins-Bold", 14));
            resources.Add("labelQuotedDescription", CreateLabelStyle("OpenSans-Regular", 16, lineHeight: 19));
            resources.Add("labelRegularSmall", CreateLabelStyle("OpenSans-Regular", 16));
            resources.Add("labelRegularTitle", CreateLabelStyle("OpenSans-Regular", 17, Color.Black));
            resources.Add("labelSectionIconTitle", CreateLabelStyle("Poppins-Bold", 14, black));
            resources.Add("labelSectionTitle", CreateLabelStyle("Poppins-Light", 18, black));
            resources.Add("labelSemiImportantText", CreateLabelStyle("Poppins-Bold", 12));
            resources.Add("labelSpecialInfo", CreateLabelStyle("OpenSans-Regular", 14));
            resources.Add("labelTabText", CreateLabelStyle("Poppins-Light", 16, black));

            var monthStyle = new Style(typeof(Label)) { BasedOn = (Style)resources["labelSectionIconTitle"] };
            monthStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            resources.Add("labelMonthText", monthStyle);

            resources.Add("labelRegularSmallDispo", CreateLabelStyle("OpenSans-Regular", 12));

            Resources = resources;
        }

        private static Style CreateLabelStyle(string fontFamily, double fontSize, Color? textColor = null, double? lineHeight = null)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = fontFamily });
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });

            // Color and line height get setters only when passed.
            if (textColor.HasValue)
            {
                style.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = textColor.Value });
            }

            if (lineHeight.HasValue)
            {
                style.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight.Value });
            }

            return style;
        }
    }
}

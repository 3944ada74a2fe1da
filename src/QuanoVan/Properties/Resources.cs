// The program's resources. The images and the icon are blank placeholders; the texts are read
// from the files in Properties/Resources, embedded at build time.
using System.Drawing;
using System.IO;
using System.Reflection;

namespace QuanoVan.Properties
{
    internal static class Resources
    {
        private static Bitmap Blank()
        {
            return new Bitmap(32, 32);
        }

        private static string Text(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        internal static Icon logo_icon => Icon.FromHandle(Blank().GetHicon());

        internal static Bitmap logo => Blank();
        internal static Bitmap Import_file => Blank();
        internal static Bitmap add_column => Blank();
        internal static Bitmap analyze => Blank();
        internal static Bitmap animation => Blank();
        internal static Bitmap arrow_left => Blank();
        internal static Bitmap arrow_right => Blank();
        internal static Bitmap ascending_sorting => Blank();
        internal static Bitmap candle_sticks => Blank();
        internal static Bitmap clear => Blank();
        internal static Bitmap close => Blank();
        internal static Bitmap copy => Blank();
        internal static Bitmap csv_export => Blank();
        internal static Bitmap database => Blank();
        internal static Bitmap delete => Blank();
        internal static Bitmap delete_column => Blank();
        internal static Bitmap delete_row => Blank();
        internal static Bitmap distribution => Blank();
        internal static Bitmap documentation => Blank();
        internal static Bitmap edit => Blank();
        internal static Bitmap emperical_cdf => Blank();
        internal static Bitmap explore => Blank();
        internal static Bitmap export => Blank();
        internal static Bitmap file => Blank();
        internal static Bitmap generate_data => Blank();
        internal static Bitmap help => Blank();
        internal static Bitmap hf => Blank();
        internal static Bitmap histogram => Blank();
        internal static Bitmap info => Blank();
        internal static Bitmap insert_row_above => Blank();
        internal static Bitmap key => Blank();
        internal static Bitmap new_file => Blank();
        internal static Bitmap no_signal => Blank();
        internal static Bitmap opened_folder => Blank();
        internal static Bitmap options => Blank();
        internal static Bitmap paste => Blank();
        internal static Bitmap plus => Blank();
        internal static Bitmap print => Blank();
        internal static Bitmap process_data => Blank();
        internal static Bitmap product => Blank();
        internal static Bitmap rename => Blank();
        internal static Bitmap save => Blank();
        internal static Bitmap save_as => Blank();
        internal static Bitmap settings => Blank();
        internal static Bitmap signal => Blank();
        internal static Bitmap start => Blank();
        internal static Bitmap statistics => Blank();
        internal static Bitmap table => Blank();
        internal static Bitmap terms_and_conditions => Blank();
        internal static Bitmap xclose => Blank();
        internal static Bitmap xls_export => Blank();

        internal static string distrubtions_file => Text("distrubtions_file");
        internal static string descriptive_stat_html => Text("descriptive_stat_html");
        internal static string fit_result_template_html => Text("fit_result_template_html");
        internal static string fit_table_template => Text("fit_table_template");
        internal static string explore_dist_stat => Text("explore_dist_stat");
        internal static string about_app => Text("about_app");
        internal static string terms_conditions => Text("terms_conditions");
    }
}

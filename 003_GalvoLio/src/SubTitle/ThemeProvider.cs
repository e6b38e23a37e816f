/*
 * Builds a fixed, process-wide table of six named colour themes, keyed by theme name. Themes
 * exposes that table. CurrentTheme resolves the name stored in
 * SubTitleConfig.Instance.NormalMode.Theme. When that name is null or unknown, CurrentTheme writes
 * "橘色" back into the config and returns that theme, so reading it can change the configuration.
 */
using System;
using System.Collections;
using System.Windows.Media;
using System.Windows;

namespace GalvoLio.SubTitle
{
    public class ThemeProvider
    {
        /// <summary>
        /// Shared by all callers. Themes returns this same instance, so any change a caller makes
        /// to it is seen everywhere.
        /// </summary>
        static Hashtable themes;

        /// <summary>
        /// Runs once, before the first use of the class, so the table is complete before Themes or
        /// CurrentTheme can read it.
        /// </summary>
        static ThemeProvider()
        {
            themes = new Hashtable();
            #region  主题1
            // The theme built here is also the fallback that CurrentTheme uses for null or unknown
            // names.
            Theme theme= new Theme();

            theme.SystemBrush = new SolidColorBrush(Color.FromRgb(206, 50, 01));
            // Every gradient in this class runs from relative point (0,0) to (0,1), which gives a
            // vertical top-to-bottom blend across the filled element.
            theme.UpdateBrush = new LinearGradientBrush(Color.FromRgb(215, 90, 00),
                                                        Color.FromRgb(217, 184, 09),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.KeyWordBrush = new LinearGradientBrush(Color.FromRgb(03, 121, 208),
                                                    Color.FromRgb(140, 212, 252),
                                                    new System.Windows.Point(0, 0),
                                                    new System.Windows.Point(0, 1));
            theme.TipBrush = new SolidColorBrush(Color.FromRgb(255, 200, 51));
            theme.ThemeName = "橘色";
            // Hashtable.Add throws on a duplicate key, so every theme name added here must be
            // unique. Each ThemeName matches the key it is stored under.
            themes.Add("橘色", theme);

            #endregion
            #region  主题2
            // The same variable is reused for each theme, so a new Theme is created before every
            // block. Without that, later blocks would overwrite a theme already in the table.
            theme = new Theme();
            theme.SystemBrush = new LinearGradientBrush(Color.FromRgb(03, 114, 255),
                                                        Color.FromRgb(00, 05, 179),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.UpdateBrush = new LinearGradientBrush(Color.FromRgb(34, 34, 184),
                                                        Color.FromRgb(00, 112, 252),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.KeyWordBrush = new LinearGradientBrush(Color.FromRgb(255, 00, 135),
										                Color.FromRgb(195, 01, 100),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.ThemeName = "蓝色";
            theme.TipBrush = new SolidColorBrush(Color.FromRgb(19, 61, 169));
            themes.Add("蓝色", theme);
            #endregion
            #region  主题3
            theme = new Theme();
            theme.SystemBrush = new LinearGradientBrush(Color.FromRgb(160, 185, 31),
                                                        Color.FromRgb(69, 119, 32),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.UpdateBrush = new LinearGradientBrush(Color.FromRgb(76, 159, 27),
                                                        Color.FromRgb(09, 63, 03),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.KeyWordBrush = new LinearGradientBrush(Color.FromRgb(252, 216, 8),
										                Color.FromRgb(198, 127, 1),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.ThemeName="橄榄绿色";
            theme.TipBrush = new SolidColorBrush(Color.FromRgb(173, 202, 158));
            themes.Add("橄榄绿色", theme);
            #endregion
            #region  主题4
            theme = new Theme();
            theme.SystemBrush = new LinearGradientBrush(Color.FromRgb(237, 125, 251),
                                                        Color.FromRgb(125, 30, 132),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            // The TipBrush of this theme uses this gradient's starting colour as a solid fill.
            theme.UpdateBrush = new LinearGradientBrush(Color.FromRgb(231, 105, 249),
                                                        Color.FromRgb(87, 03, 88),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.KeyWordBrush = new LinearGradientBrush(Color.FromRgb(10, 193, 253),
                                                    Color.FromRgb(0, 82, 198),
                                                    new System.Windows.Point(0, 0),
                                                    new System.Windows.Point(0, 1));
            theme.ThemeName = "紫色";
            theme.TipBrush = new SolidColorBrush(Color.FromRgb(231, 105, 249));
            themes.Add("紫色", theme);
            #endregion
            #region  主题5
            theme = new Theme();
            theme.SystemBrush = new LinearGradientBrush(Color.FromRgb(254, 110, 179),
                                                        Color.FromRgb(186, 17, 76),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            // In this theme, and in the next one, UpdateBrush repeats SystemBrush's gradient.
            theme.UpdateBrush = new LinearGradientBrush(Color.FromRgb(254, 110, 179),
                                                        Color.FromRgb(186, 17, 76),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            // This keyword gradient is the same as the one in the previous theme. The next theme
            // reuses the keyword gradient of the second theme.
            theme.KeyWordBrush = new LinearGradientBrush(Color.FromRgb(10, 193, 253),
										                Color.FromRgb(0, 82, 198),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.ThemeName = "桃红色";
            theme.TipBrush = new SolidColorBrush(Color.FromRgb(214, 141, 171));
            themes.Add("桃红色", theme);
            #endregion
            #region  主题6
            theme = new Theme();
            theme.SystemBrush = new LinearGradientBrush(Color.FromRgb(105, 253, 159),
                                                        Color.FromRgb(16, 185, 20),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.UpdateBrush = new LinearGradientBrush(Color.FromRgb(105, 253, 159),
                                                        Color.FromRgb(16, 185, 20),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.KeyWordBrush = new LinearGradientBrush(Color.FromRgb(255, 00, 135),
										                Color.FromRgb(195, 01, 100),
                                                        new System.Windows.Point(0, 0),
                                                        new System.Windows.Point(0, 1));
            theme.ThemeName = "浅绿色";
            theme.TipBrush = new SolidColorBrush(Color.FromRgb(58, 208, 74));
            themes.Add("浅绿色", theme);
            #endregion
        }

        /// <summary>
        /// Returns the live table itself, not a copy. Its keys are theme names and its values are
        /// Theme objects.
        /// </summary>
        public static Hashtable Themes
        {
            get
            {
                return themes;
            }
        }

        public static Theme CurrentTheme
        {
            get
            {
                // The null check runs first because Hashtable.Contains throws
                // ArgumentNullException on a null key.
                if (SubTitleConfig.Instance.NormalMode.Theme == null)
                {
                    SubTitleConfig.Instance.NormalMode.Theme = "橘色";
                }
                Theme retTheme;
                // A name that is set but not in the table, for example one loaded from an older
                // settings file, falls to the else branch.
                if (themes.Contains(SubTitleConfig.Instance.NormalMode.Theme))
                {
                    retTheme = themes[SubTitleConfig.Instance.NormalMode.Theme] as Theme;
                }
                else
                {
                    // The fallback is written back to the config, so later reads find a valid name
                    // directly.
                    SubTitleConfig.Instance.NormalMode.Theme = "橘色";
                    retTheme = themes["橘色"] as Theme;
                }

                return retTheme;
            }
        }
    }
}

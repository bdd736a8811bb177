/*
 * Edits the current user's Internet Explorer security settings in the HKEY_CURRENT_USER registry
 * hive. AddTrustedSites maps a URL's host to a zone number under ZoneMap\Domains.
 * SetCustomLevelSetting writes one numbered action value under a zone's key. The nested enums give
 * names to zone numbers, action ids and written values. Neither method throws: each returns text
 * starting with "success:" or "failed:".
 */
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;

namespace ElviZa.Class
{
    public class IEOptions
    {
        public class Security
        {

            /// <summary>
            /// Zone numbers as stored in the registry; both methods take plain ints, so these only
            /// name the values callers pass.
            /// </summary>
            public enum Zones
            {
                My_Computer = 0, Local_Intranet_Zone = 1, Trusted_sites_Zone = 2, Internet_Zone = 3, Restricted_Sites_Zone = 4
            }
            /// <summary>
            /// SetCustomLevelSetting uses this only to name the written value in its result text; a
            /// number outside the enum prints as digits.
            /// </summary>
            public enum Values
            {
                Enable = 0, Disable = -1, Prompt = 1
            }

            /// <summary>
            /// Each number is written as decimal text and used as a value name under a zone key,
            /// e.g. 1400 for the active scripting entry.
            /// </summary>
            public enum CustomLevelSettings
            {
                ActiveX_plugins_Download_signed_ActiveX_controls = 1001,
                ActiveX_plugins_Download_unsigned_ActiveX_controls = 1004,
                ActiveX_plugins_Run_ActiveX_controls_and_plug_ins = 1200,
                ActiveX_plugins_Initialize_and_script_ActiveX_controls = 1201,

                Miscellaneous_Allow_scripting_of_Internet_Explorer_Web_browser_control = 1206,
                Reserved = 1207,



                ActiveX_plugins_Allow_previously_unused_ActiveX_controls_to_run_without_prompt = 1208,


                ActiveX_plugins_Allow_Scriptlets = 1209,

                ActiveX_controls_and_plug_ins_Script_ActiveX_controls_marked_as_safe_for_scripting = 1405,

                Scripting_Active_scripting = 1400,
                Scripting_Scripting_of_Java_applets = 1402,

                Miscellaneous_Access_data_sources_across_domains = 1406,
                Scripting_Allow_Programmatic_clipboard_access = 1407,
                Scripting_Enable_XSS_Filter = 1409,
                Miscellaneous_Submit_non_encrypted_form_data = 1601,
                Downloads_Font_download = 1604,
                Run_Java = 1605,
                Miscellaneous_Userdata_persistence = 1606,
                Miscellaneous_Navigate_sub_frames_across_different_domains = 1607,
                Miscellaneous_Allow_META_REFRESH = 1608,
                Miscellaneous_Display_mixed_content = 1609,
                Miscellaneous_Installation_of_desktop_items = 1800,
                Miscellaneous_Drag_and_drop_or_copy_and_paste_files = 1802,
                Downloads_File_Download = 1803,
            }

            /// <summary>
            /// Adds url as trusted URL.
            /// Url must start with https:// or http://. e.g : https://www.google.com or http://www.google.com
            /// </summary>
            /// <param name="url"></param>
            public static string AddTrustedSites(string url, int zone)
            {
                string op_result = "";
                try
                {

                    Match match = Regex.Match(url, @"\A(.+)://((.+)\.)?([^.]+\.[^.]+)\Z");
                    string protocol = match.Groups[1].Value;
                    string subdomain = match.Groups[3].Value;
                    string domain = match.Groups[4].Value;

                    if (domain == "")
                    {
                        Match non_www_match = Regex.Match(url, @"\A(.+)://(.+)\Z");
                        protocol = non_www_match.Groups[1].Value;
                        subdomain = "";
                        domain = non_www_match.Groups[2].Value;

                    }

                    if (protocol == "" || domain == "")
                        throw new Exception("Invalid URL " + url + ". Url must start with http:// OR https://");

                    string registry_path = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains\" + domain;
                    // CreateSubKey opens the key or creates it, and writing under
                    // HKEY_CURRENT_USER needs no elevation.
                    RegistryKey MaindomainKey = Registry.CurrentUser.CreateSubKey(registry_path);
                    using (MaindomainKey)
                    {
                        if (subdomain == "")
                        {
                            // The value name is the scheme and its DWORD data is the zone, so a
                            // host's http and https entries are stored separately.
                            MaindomainKey.SetValue(protocol, zone);
                        }
                        else
                        {
                            RegistryKey SubDomainKey = MaindomainKey.CreateSubKey(subdomain);
                            using (SubDomainKey)
                                SubDomainKey.SetValue(protocol, zone);
                        }
                        op_result = "success:" + url + " added as trusted site.";
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including the invalid-URL one thrown above, is returned as
                    // text instead of being thrown.
                    op_result = "failed:" + ex.Message;
                }
                return op_result;
            }

            /// <summary>
            /// Sets custom security levels.
            /// </summary>
            /// <param name="zone">Zone to use, zone 0 to 4</param>
            /// <param name="setting">Setting to modify - options give in custom settings enum.</param>
            /// <param name="value">Value to be used.</param>
            public static string SetCustomLevelSetting(int zone, int setting, int value)
            {
                string op_result = "";
                try
                {
                    // OpenSubKey returns null when the zone key is missing; the next call then
                    // throws NullReferenceException, and the method reports it as failed:.
                    RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\" + zone, true);
                    // The stored and wanted values are compared as text, and the DWORD is written
                    // only when they differ, so repeating a call with the same value writes
                    // nothing.
                    if (regkey.GetValue(setting.ToString(), zone).ToString() != value.ToString())
                        regkey.SetValue(setting.ToString(), value, RegistryValueKind.DWord);
                    regkey.Close();
                    // Example: setting 1201 with value 0 gives "success:ActiveX plugins Initialize
                    // and script ActiveX controls : Enable".
                    op_result = "success:" + ((CustomLevelSettings)setting).ToString().Replace("_", " ") + " : " + ((Values)value).ToString();
                }
                catch (Exception ex)
                {
                    op_result = "failed:" + ex.Message;
                }
                return op_result;
            }


        }
    }
}

/*
 * Supplies the add-in's Outlook ribbon. Office calls GetCustomUI for the ribbon XML of a compose
 * window or the main explorer, then calls the callbacks named in that XML for labels, tips,
 * images, enabled state and the template menu. GetContentTemplate turns ManagedFCCmd's two
 * template lists into menu buttons whose ids carry the preset ID, and selectTemplate reads that id
 * back and stores it on the inspector or explorer that raised the click. Ribbon_Load must run
 * first, because the stored IRibbonUI is used to invalidate controls so that Office asks for their
 * content again. The add-in status gates labels, tips and enabling.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Drawing;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace BraviTor
{
    /// <summary>
    /// Office reaches IRibbonExtensibility and the callbacks through COM, so the class has to be
    /// COM visible.
    /// </summary>
    [ComVisible(true)]
    public class FCCustomRibbon : Office.IRibbonExtensibility
    {
        /// <summary>
        /// Prefix that PresetIDToButtonID puts in front of a preset ID to form a button id, and
        /// that ButtonIDToPresetID strips off again.
        /// </summary>
        static private readonly string ButtonIDHeader = "FC_";
        /// <summary>
        /// Label length limit for template buttons in the drop-down menu, applied through
        /// ParseLabel.
        /// </summary>
        static private readonly int MAX_LABEL_LEN = 20;
        /// <summary>
        /// Shorter label limit for the send button that shows the chosen template's name.
        /// </summary>
        static private readonly int MAX_ICON_LABEL_LEN = 15;
        /// <summary>
        /// Menu size limit: when the two template lists together hold more entries than this,
        /// GetContentTemplate shows one disabled message instead of the buttons.
        /// </summary>
        static private readonly int MAX_DISPLAY_NUM = 994;

        /// <summary>
        /// Set only by Ribbon_Load and null before it. Every InvalidateControl call in this class
        /// goes through it.
        /// </summary>
        private Office.IRibbonUI ribbon;
        /// <summary>
        /// Static, so the window whose label callback ran last decides its value for the whole
        /// add-in. It is true when that window's preset had no name.
        /// </summary>
        public static bool templateUnselected = true;
        /// <summary>
        /// Set true by onActionTemplate and reset by a full GetContentTemplate build. Together with
        /// firstDisplayFlag it decides whether user info is fetched again.
        /// </summary>
        private bool alreadyUpdate = false;
        /// <summary>
        /// True until onActionTemplate first runs, and never set back.
        /// </summary>
        private bool firstDisplayFlag = true;
        /// <summary>
        /// Office's display language ("ja-JP" or "en-US"), worked out in GetCustomUI.
        /// </summary>
        public static string settingLanguage = "en-US";

        /// <summary>
        /// ボタン名を文字列に置き換える
        /// </summary>
        /// <param name="presetID"></param>
        /// <returns></returns>
        private string PresetIDToButtonID(UInt64 presetID)
        {
            // For example, preset 42 gives the button id "FC_42", which becomes the menu button's
            // id attribute.
            return ButtonIDHeader + presetID.ToString();
        }

        /// <summary>
        /// PresetIDに置き換える
        /// </summary>
        /// <param name="ButtonID"></param>
        /// <returns></returns>
        private UInt64 ButtonIDToPresetID(string ButtonID)
        {
            UInt64 ID = 0;
            try
            {
                // Trim with a char array removes any run of 'F', 'C' and '_' characters from both
                // ends, not the prefix as a whole string, so "FC_42" becomes "42".
                ID = UInt64.Parse(ButtonID.Trim(ButtonIDHeader.ToCharArray()));
            }
            catch (Exception ex)
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 162005u, string.Format("ex={0}", ex.ToString()));
                // A failed parse (empty text, non-digits, a value above UInt64.MaxValue) is logged
                // and yields 0, and selectTemplate passes that 0 on unchanged.
                return 0;
            }
            return ID;
        }

        #region FILE_ATTACH_BUTTON使用時メニューリスト取得
        ///-------------------------------------------------------------
        /// <summary>
        /// FILE_ATTACH_BUTTONが押下されたときにメニューリストを作成する。
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetContentTemplate(Office.IRibbonControl control)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement xmenu = doc.CreateElement("menu");
            // The root menu must be in the 2009/07 customUI namespace for Office to accept it as
            // dynamic menu content.
            xmenu.SetAttribute("xmlns", "http://schemas.microsoft.com/office/2009/07/customui");
            xmenu.SetAttribute("itemSize", "normal");

            // With both lists empty, the menu holds only one disabled button carrying a message,
            // so it never opens empty.
            if (ManagedFCCmd.TemplateList.Count == 0 && ManagedFCCmd.BVTemplateList.Count == 0)
            {
                XmlElement noTemplateButton = doc.CreateElement("button");
                noTemplateButton.SetAttribute("id", "noTemplateMessage");
                noTemplateButton.SetAttribute("label", Properties.Resources.LIST_LABEL_001);
                noTemplateButton.SetAttribute("enabled", "false");
                xmenu.AppendChild(noTemplateButton);
                doc.AppendChild(xmenu);

                // Ribbon構成XML文字列を返す
                return doc.OuterXml;
            }

            Logger.LogOut(Logger.LOG_LEVEL.INFO, 16201u, string.Format("Number of Templates : {0}", ManagedFCCmd.TemplateList.Count + ManagedFCCmd.BVTemplateList.Count));

            // For example, 990 ordinary and 5 BV templates make 995, which is above the limit, so
            // only the disabled notice is returned.
            if ((ManagedFCCmd.TemplateList.Count + ManagedFCCmd.BVTemplateList.Count) > MAX_DISPLAY_NUM)
            {
                XmlElement displayOverButton = doc.CreateElement("button");
                displayOverButton.SetAttribute("id", "displayOverMessage");
                displayOverButton.SetAttribute("label", Properties.Resources.LIST_LABEL_002);
                displayOverButton.SetAttribute("enabled", "false");
                xmenu.AppendChild(displayOverButton);
                doc.AppendChild(xmenu);

                // Ribbon構成XML文字列を返す
                return doc.OuterXml;
            }

            /////////////////////////////////////////////////////////////////////////
            // 送信手順、独自ポリシー、個人 の順に 送信手順を表示する
            /////////////////////////////////////////////////////////////////////////
            // RalraLix Templates
            XmlElement menuSep1 = doc.CreateElement("menuSeparator");
            // Each section separator is added even when no template matches its filter, so all six
            // headings always appear on the full path.
            menuSep1.SetAttribute("id", "menuSeparator1");
            menuSep1.SetAttribute("title", Properties.Resources.ID_LABEL_001);
            xmenu.AppendChild(menuSep1);
            foreach (ManagedFCCmd.templateInfo templ in ManagedFCCmd.TemplateList)
            {
                // Only non-personal templates with recipientsType 0 land here. A non-personal
                // template whose recipientsType is neither 0 nor 1 matches none of the three
                // filters and gets no button.
                if (!templ.isPersonal && templ.recipientsType == 0)
                {
                    XmlElement xbutton = doc.CreateElement("button");
                    // The id carries the preset ID, because selectTemplate gets only the control
                    // and recovers the ID from this id.
                    xbutton.SetAttribute("id", PresetIDToButtonID(templ.id));
                    xbutton.SetAttribute("label", ParseLabel(templ.name, MAX_LABEL_LEN));
                    // Office calls the public method of this class with this name when the button
                    // is clicked.
                    xbutton.SetAttribute("onAction", "selectTemplate");
                    // The screentip holds the full name, since the label may be cut by ParseLabel.
                    xbutton.SetAttribute("screentip", templ.name);
                    xbutton.SetAttribute("supertip", Properties.Resources.LIST_LABEL_004);
                    xmenu.AppendChild(xbutton);
                }
            }

            XmlElement menuSep2 = doc.CreateElement("menuSeparator");
            menuSep2.SetAttribute("id", "menuSeparator2");
            menuSep2.SetAttribute("title", Properties.Resources.ID_LABEL_002);
            xmenu.AppendChild(menuSep2);
            foreach (ManagedFCCmd.templateInfo templ in ManagedFCCmd.TemplateList)
            {
                if (!templ.isPersonal && templ.recipientsType == 1)
                {
                    XmlElement xbutton = doc.CreateElement("button");
                    xbutton.SetAttribute("id", PresetIDToButtonID(templ.id));
                    xbutton.SetAttribute("label", ParseLabel(templ.name, MAX_LABEL_LEN));
                    xbutton.SetAttribute("onAction", "selectTemplate");
                    xbutton.SetAttribute("screentip", templ.name);
                    // recipientsType 1 templates get LIST_LABEL_003 as their supertip, while the
                    // other sections use LIST_LABEL_004.
                    xbutton.SetAttribute("supertip", Properties.Resources.LIST_LABEL_003);
                    xmenu.AppendChild(xbutton);
                }
            }

            XmlElement menuSep3 = doc.CreateElement("menuSeparator");
            menuSep3.SetAttribute("id", "menuSeparator3");
            menuSep3.SetAttribute("title", Properties.Resources.ID_LABEL_003);
            xmenu.AppendChild(menuSep3);
            foreach (ManagedFCCmd.templateInfo templ in ManagedFCCmd.TemplateList)
            {
                if (templ.isPersonal)
                {
                    XmlElement xbutton = doc.CreateElement("button");
                    xbutton.SetAttribute("id", PresetIDToButtonID(templ.id));
                    xbutton.SetAttribute("label", ParseLabel(templ.name, MAX_LABEL_LEN));
                    xbutton.SetAttribute("onAction", "selectTemplate");
                    xbutton.SetAttribute("screentip", templ.name);
                    xbutton.SetAttribute("supertip", Properties.Resources.LIST_LABEL_004);
                    xmenu.AppendChild(xbutton);
                }
            }

            // BV Templates
            XmlElement menuSep4 = doc.CreateElement("menuSeparator");
            menuSep4.SetAttribute("id", "menuSeparator4");
            menuSep4.SetAttribute("title", Properties.Resources.ID_LABEL_004);
            xmenu.AppendChild(menuSep4);
            // The BV list is split by the same three filters as TemplateList, under separators 4
            // to 6.
            foreach (ManagedFCCmd.templateInfo templ in ManagedFCCmd.BVTemplateList)
            {
                if (!templ.isPersonal && templ.recipientsType == 0)
                {
                    XmlElement xbutton = doc.CreateElement("button");
                    xbutton.SetAttribute("id", PresetIDToButtonID(templ.id));
                    xbutton.SetAttribute("label", ParseLabel(templ.name, MAX_LABEL_LEN));
                    xbutton.SetAttribute("onAction", "selectTemplate");
                    xbutton.SetAttribute("screentip", templ.name);
                    xbutton.SetAttribute("supertip", Properties.Resources.LIST_LABEL_004);
                    xmenu.AppendChild(xbutton);
                }
            }

            XmlElement menuSep5 = doc.CreateElement("menuSeparator");
            menuSep5.SetAttribute("id", "menuSeparator5");
            menuSep5.SetAttribute("title", Properties.Resources.ID_LABEL_005);
            xmenu.AppendChild(menuSep5);
            foreach (ManagedFCCmd.templateInfo templ in ManagedFCCmd.BVTemplateList)
            {
                if (!templ.isPersonal && templ.recipientsType == 1)
                {
                    XmlElement xbutton = doc.CreateElement("button");
                    xbutton.SetAttribute("id", PresetIDToButtonID(templ.id));
                    xbutton.SetAttribute("label", ParseLabel(templ.name, MAX_LABEL_LEN));
                    xbutton.SetAttribute("onAction", "selectTemplate");
                    xbutton.SetAttribute("screentip", templ.name);
                    xbutton.SetAttribute("supertip", Properties.Resources.LIST_LABEL_003);
                    xmenu.AppendChild(xbutton);
                }
            }
            
            XmlElement menuSep6 = doc.CreateElement("menuSeparator");
            menuSep6.SetAttribute("id", "menuSeparator6");
            menuSep6.SetAttribute("title", Properties.Resources.ID_LABEL_006);
            xmenu.AppendChild(menuSep6);
            foreach (ManagedFCCmd.templateInfo templ in ManagedFCCmd.BVTemplateList)
            {
                if (templ.isPersonal)
                {
                    XmlElement xbutton = doc.CreateElement("button");
                    xbutton.SetAttribute("id", PresetIDToButtonID(templ.id));
                    xbutton.SetAttribute("label", ParseLabel(templ.name, MAX_LABEL_LEN));
                    xbutton.SetAttribute("onAction", "selectTemplate");
                    xbutton.SetAttribute("screentip", templ.name);
                    xbutton.SetAttribute("supertip", Properties.Resources.LIST_LABEL_004);
                    xmenu.AppendChild(xbutton);
                }
            }

            // Ribbon構成XML文字列を返す
            doc.AppendChild(xmenu);
            // Only a full build clears the flag. The two early returns above leave alreadyUpdate
            // as it was.
            alreadyUpdate = false;
            return doc.OuterXml;
        }

        /// <summary>
        /// FILE_ATTACH_BUTTONのExapandが開こうとしたときのメニューの更新処理
        /// ユーザー情報を取得し、メニューリストを更新する
        /// </summary>
        /// <param name="control"></param>
        public void onActionTemplate(Office.IRibbonControl control)
        {
            // On the first call the flags are true and false, so user info is fetched.
            // firstDisplayFlag is false from then on, so later calls also pass this test.
            if (!firstDisplayFlag || !alreadyUpdate)
            {
                ManagedFCCmd.GetUserInfo(false);
            }
            firstDisplayFlag = false;
            alreadyUpdate = true;
            // Invalidating the dynamic menu makes Office request its content again, and
            // GetContentTemplate rebuilds it from the lists GetUserInfo may have just refreshed.
            ribbon.InvalidateControl("dynamicMenu2");
        }
        #endregion

        #region テンプレート選択時の処理
        /// <summary>
        /// テンプレート選択時の処理
        /// </summary>
        /// <param name="control"></param>
        public void selectTemplate(Office.IRibbonControl control)
        {
            // A control id that does not parse gives 0 here, and that value is still handed to
            // SetPresetID below.
            UInt64 ID = ButtonIDToPresetID(control.Id);
            // Context is the Outlook window hosting the ribbon: an Inspector for a separate
            // compose window, an Explorer for the main window with its inline reply.
            if (control.Context is Outlook.Inspector)
            {
                if (OutlookInspectors.SetPresetID(ID, control.Context))
                {
                    Logger.LogOut(Logger.LOG_LEVEL.INFO, 16205u, string.Format("Select template in inspector. control={0}, presetID={1}", control.Id, ID));
                    // The menu is invalidated only after the preset was stored, so its rebuild
                    // sees the new selection.
                    ribbon.InvalidateControl("dynamicMenu2");
                }
                else
                {
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 162997u, string.Format("Not Found control window. control={0}, presetID={1}", control.Context, ID));
                }
            }
            else if (control.Context is Outlook.Explorer)
            {
                if (OutlookExplorers.SetPresetID(ID, control.Context))
                {
                    Logger.LogOut(Logger.LOG_LEVEL.INFO, 16207u, string.Format("Select template in explorer. control={0}, presetID={1}", control.Id, ID));
                    ribbon.InvalidateControl("dynamicMenu2");
                }
                else
                {
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 162998u, string.Format("Control window NotFound. control={0}", control.Context));
                }
            }
            else
            {
                // Any other context type is only logged, and no preset is stored.
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 162996u, string.Format("Not Found control window. control={0}, presetID={1}", control.Context, ID));
            }
        }
        #endregion

        public void RefreshRalraLixButton(string controlName)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 16217u, string.Format("controlName = {0}", controlName));
            try
            {
                // ribbon is null until Ribbon_Load has run, and that case is caught and logged
                // instead of reaching the caller.
                ribbon.InvalidateControl(controlName);
            }
            catch (NullReferenceException ex)
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 162996u, string.Format("controlName ex={0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Returns "ja-JP" or "en-US" only: the first entry of Office's UIFallbackLanguages
        /// registry value decides, and the current UI culture is the fallback.
        /// </summary>
        private string GetDisplayLanguage()
        {
            // Outlookのバージョンを取得する
            string version = Globals.ThisAddIn.Application.Version;
            Logger.LogOut(Logger.LOG_LEVEL.ERROR, 162996u, string.Format("OutlookVersion : {0}", version));

            // 最初のピリオドの位置を取得
            int iPeriod1 = version.IndexOf(".");
            // 次のピリオドの位置を取得
            int iPeriod2 = version.IndexOf(".", iPeriod1 + 1);
            // Outlookのバージョンを抽出
            string outlookVersion = version.Substring(0, iPeriod2);

            string SubKey = @"SOFTWARE\Microsoft\Office\" + outlookVersion + @"\Common\LanguageResources";
            // 表示言語
            string UIFallbackLanguages = "";

            // 言語設定のレジストリを読み込む
            Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SubKey);
            if (regkey != null)
            {
                // UIFallbackLanguages
                if ((regkey.GetValue("UIFallbackLanguages") != null) && (regkey.GetValueKind("UIFallbackLanguages") == Microsoft.Win32.RegistryValueKind.String))
                {
                    // 英語の場合は value = en-us
                    // 日本語の場合は value = ja-jp
                    UIFallbackLanguages = (string)regkey.GetValue("UIFallbackLanguages");
                }

                regkey.Close();
            }

            // 選択した表示言語
            if (!String.IsNullOrEmpty(UIFallbackLanguages))
            {
                // Only the first entry of the semicolon-separated list is used. A value with no
                // semicolon is a single entry.
                int semiColonPos = UIFallbackLanguages.IndexOf(";");
                string selectedLanguage = semiColonPos < 0 ? UIFallbackLanguages : UIFallbackLanguages.Substring(0, semiColonPos);
                // The comparisons are case-sensitive against lowercase tags. For example,
                // "ja-jp;en-us" yields "ja-jp" and so "ja-JP", while "JA-JP" would not match and
                // gives "en-US".
                if (selectedLanguage.Equals("en-us"))
                {
                    return "en-US";
                }
                else if (selectedLanguage.Equals("ja-jp"))
                {
                    return "ja-JP";
                }
                else if (selectedLanguage.Equals("x-none"))
                {
                    // 手動で切り替える場合のバリュー値
                    // 現在の言語バージョンを取得
                    if (System.Globalization.CultureInfo.CurrentUICulture.Name.Equals("ja-JP"))
                    {
                        // 現在のUIカルチャがja-JPの場合
                        return "ja-JP";
                    }
                    else
                    {
                        // 現在のUIカルチャがja-JP以外の場合
                        return "en-US";
                    }
                }
                else
                {
                    // 日本語、英語以外はデフォルトで英語
                    return "en-US";
                }
            }
            
            // 上記に当てはまらない場合
            if (System.Globalization.CultureInfo.CurrentUICulture.Name.Equals("ja-JP"))
            {
                // ja-JP
                return "ja-JP";
            }
            else
            {
                // en-US
                return "en-US";
            }
        }

        #region リッチ U I構造の更新処理
        /// <summary>
        /// リッチ U I構造の更新処理
        ///  結果、リボンの構成XMLドキュメントの文字列
	    /// </summary>
        /// <param name="ribbonID"></param>
        /// <returns></returns>
        public string GetCustomUI(string ribbonID)
        {
            // Language and resource culture are set here, before any XML is returned, so every
            // Properties.Resources string that later callbacks return uses the chosen language.
            settingLanguage = GetDisplayLanguage();
            BraviTor.Properties.Resources.Culture = System.Globalization.CultureInfo.CreateSpecificCulture(settingLanguage);

            XmlDocument FCXml = new XmlDocument();

            // Only two ribbon IDs get markup: the mail compose window and the main explorer. Each
            // loads its own embedded XML file.
            if (ribbonID == "Microsoft.Outlook.Mail.Compose")
            {
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160154u, string.Format("ribbonID={0}, FCCustomRibbon.xml", ribbonID));
                FCXml.LoadXml(GetResourceText("BraviTor.FCCustomRibbon.xml"));
            }
            else if (ribbonID == "Microsoft.Outlook.Explorer")
            {
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160155u, string.Format("ribbonID={0}, FCCustomInlineRibbon.xml", ribbonID));
                FCXml.LoadXml(GetResourceText("BraviTor.FCCustomInlineRibbon.xml"));
            }
            else
            {
                // Every other Outlook ribbon gets an empty string, which adds no custom UI to it.
                return string.Empty;
            }

            // リボンの構成XMLドキュメントの文字列を返す
            return FCXml.OuterXml;
        }
        #endregion


        #region GetImage
        /// <summary>
        /// リボンコントロール内のカスタムイメージを取得する
        /// </summary>
        /// <param name="imageName"></param>
        /// <returns></returns>
        public Bitmap GetImage(string imageName)
        {
            // Only "RalraLixIcon" is known. Any other name returns the system error icon as a
            // bitmap instead of null.
            switch (imageName)
	        {
                case "RalraLixIcon":
                    return BraviTor.Properties.Resources.RalraLixIcon.ToBitmap();
                
                default:
                    return System.Drawing.SystemIcons.Error.ToBitmap();

            }
        }
        #endregion

        #region GetScreenTip
        /// <summary>
        /// スクリーンチップを取得する
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetScreenTip(Office.IRibbonControl control)
        {
            // Controls show a screentip only while the add-in is not in SUCCESS status. It then
            // explains why the controls are unavailable.
            if (Globals.ThisAddIn.AddInStatus == ManagedFCCmd.MFCCmdRET.SUCCESS)
            {
                return "";
            }
            else
            {
                return Properties.Resources.IDMSG_005;
            }
        }
        #endregion

        #region GetSuperTip
        /// <summary>
        /// 追加説明を取得する
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetSuperTip(Office.IRibbonControl control)
        {
            // The supertip gives the specific cause for four failure statuses. E_INVALID_COMMAND,
            // E_UNKNOWN and every other status, SUCCESS included, give an empty string.
            switch (Globals.ThisAddIn.AddInStatus)
            {
                case ManagedFCCmd.MFCCmdRET.E_CLIENT_DATA:
                    return Properties.Resources.IDMSG_007;
                case ManagedFCCmd.MFCCmdRET.E_MFC_FCCMD_NOTFOUND:
                    return Properties.Resources.IDMSG_006;
                case ManagedFCCmd.MFCCmdRET.E_MFC_USER_HAS_NO_PRESET:
                    return Properties.Resources.IDMSG_004;
                case ManagedFCCmd.MFCCmdRET.E_MFC_WORKDIR:
                    return Properties.Resources.IDMSG_008;
                case ManagedFCCmd.MFCCmdRET.E_INVALID_COMMAND:
                    return "";
                case ManagedFCCmd.MFCCmdRET.E_UNKNOWN:
                    return "";
                default:
                    return "";
            }
        }
        #endregion

        public bool EnableFCRibbon(Office.IRibbonControl control)
        {
            // Controls wired to this callback are enabled only while the add-in status is SUCCESS.
            if (Globals.ThisAddIn.AddInStatus == ManagedFCCmd.MFCCmdRET.SUCCESS)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        #region ボタンのラベルをパースし返す
        /// <summary>
        /// Labels shorter than maxLen pass through unchanged, while longer ones, and also one
        /// exactly maxLen long, keep maxLen-1 characters plus "... ". A 25-character name with
        /// maxLen 20 becomes 19 characters plus "... ". Each "&amp;" is doubled only after cutting,
        /// so the length limit counts the undoubled text.
        /// </summary>
        private string ParseLabel(string label, int maxLen)
        {
            return ((label.Length < maxLen) ? label : label.Remove(maxLen - 1) + "... ").Replace("&", "&&");
        }
        #endregion

        #region RALRALIX_BUTTONのLabel名称を取得する
        /// <summary>
        /// リッチ U I上の送信ボタンに表示されるラベル名称を取得する
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string setLabel_RalraLixButton(Office.IRibbonControl control)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 162001u, string.Format("Set Label @RalraLixButton. Id={0}", control.Id));

            // When the add-in status is not SUCCESS, the button shows the status message instead
            // of a template name.
            if (Globals.ThisAddIn.AddInStatus != ManagedFCCmd.MFCCmdRET.SUCCESS)
            {
                return Properties.Resources.IDMSG_005;
            }

            // メール本文のパネルは１ウインドウに１つのみ
            // ユーザが選択し保持しているプリセットIDの正当性を確認しラベル名称取得
            UInt64 presetID = OutlookInspectors.GetPresetID(control.Context);
            string presetName = ManagedFCCmd.GetPresetName(presetID);
            // A null or empty name, such as for an ID with no known preset, gives the default
            // label and marks the template as unselected.
            if (String.IsNullOrEmpty(presetName))
            {
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 162002u, String.Format("Template NotFound. Id={0}", control.Id));
                presetName = Properties.Resources.BUTTON_LABEL_001;
                templateUnselected = true;
            }
            else
            {
                templateUnselected = false;
            }

            Logger.LogOut(Logger.LOG_LEVEL.INFO, 162006u, string.Format("parsedLabel Before: {0}", presetName));
            // With the 15-character limit, an 18-character name becomes its first 14 characters
            // plus "... ".
            presetName = ParseLabel(presetName, MAX_ICON_LABEL_LEN);
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 162007u, string.Format("parsedLabel After : {0}", presetName));

            return presetName;
        }
        #endregion

        #region RALRALIX_INLINE_BUTTONのLabel名称を取得する
        /// <summary>
        /// リッチ U I上の送信ボタンに表示されるラベル名称を取得する
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string setLabel_RalraLixInlineButton(Office.IRibbonControl control)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 162003u, string.Format("Set Label @RalraLixInlineButton. Id={0}", control.Id));

            if (Globals.ThisAddIn.AddInStatus != ManagedFCCmd.MFCCmdRET.SUCCESS)
            {
                return Properties.Resources.IDMSG_005;
            }

            // Explorerはユーザの選択に応じてプリセットIDを動的に変更する。それ故、選択中のプリセットIDを保持しておく。
            UInt64 presetID = OutlookExplorers.GetPresetID(control.Context);
            string presetName = ManagedFCCmd.GetPresetName(presetID);
            if (String.IsNullOrEmpty(presetName))
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 162004u, String.Format("Not Found Template Name. presetID={0}", presetID));
                presetName = Properties.Resources.BUTTON_LABEL_001;
                templateUnselected = true;
            }
            else
            {
                templateUnselected = false;
            }

            Logger.LogOut(Logger.LOG_LEVEL.INFO, 162008u, string.Format("parsedLabel Before: {0}", presetName));
            presetName = ParseLabel(presetName, MAX_ICON_LABEL_LEN);
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 162009u, string.Format("parsedLabel After : {0}", presetName));

            return presetName;
        }
        #endregion

        /// <summary>
        /// リッチ U I上の更新ボタンに表示されるラベル名称を取得する
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string setLabel_UpdateButton(Office.IRibbonControl control)
        {
            return Properties.Resources.UPDATE_LABEL_001;
        }


        /// <summary>
        /// リボンにXML定義が読み込まれた時に発生するコールバック
        /// </summary>
        /// <param name="ribbonUI"></param>
        public void Ribbon_Load(Office.IRibbonUI ribbonUI)
        {
            // Stores the ribbon that later calls use to invalidate controls. Until this runs,
            // onActionTemplate and selectTemplate would use a null ribbon.
            ribbon = ribbonUI;
        }

        #region Helpers

        private static string GetResourceText(string resourceName)
        {          
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            // Resource names are compared case-insensitively, and the first match is read to its
            // end as text.
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            // When no embedded resource has this name, null is returned.
            return null;
        }

        #endregion

    }
}

/*
 * Hooks Outlook's send so that, for mail, meeting and sharing items, each ordinary file attachment
 * is saved to its own numbered folder under the tool's work directory, encrypted with the template
 * chosen for the active window, and swapped into the item before it is saved and sent. SendMail
 * wraps the item in a commonItem, and SendMailImpl then works in two passes: it encrypts every
 * attachment first and replaces them afterwards. One of two dialogs lets the user encrypt, send as
 * is or cancel, unless a registry value forces encryption. Any failure shows a message with a code
 * and sets Outlook's Cancel flag. Startup reads the user status and the last used template from
 * the registry, and Quit clears the work directory and writes that template ID back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using System.Drawing;
using Exception = System.Exception;

namespace BraviTor {
    public partial class ThisAddIn
    {
        /// <summary>
        /// Subfolder name under the work directory. NumberingDir appends _1, _2 and so on to the
        /// combined path, so each saved attachment gets a folder of its own.
        /// </summary>
        private static readonly string HEADER_WORKDIR = "attr";
        /// <summary>
        /// MAPI property tag URIs read through PropertyAccessor.GetProperty. The first two mark
        /// inline attachments in SendMailImpl, and the third gives each recipient's SMTP address,
        /// which is passed to Encrypt.
        /// </summary>
        private static readonly string PR_ATTACH_FLAGS = "http://schemas.microsoft.com/mapi/proptag/0x37140003";
        private static readonly string PR_ATTACH_CONTENT_ID = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
        private static readonly string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
        /// <summary>
        /// Set by NumberingDir to the suffix it last picked. Being static, the value is shared by
        /// all calls.
        /// </summary>
        private static UInt32 numberingPathIndex = 0;
        /// <summary>
        /// Longest template name shown in the send dialog.
        /// </summary>
        private const int MAX_TEMPLATE_LENGTH = 30;
        /// <summary>
        /// HRESULT of the exception Attachments.Add throws when the item's attachments pass
        /// Outlook's size limit (0x80004005).
        /// </summary>
        private const int E_REPLACE_OVER_SIZE = unchecked((int)0x80004005);

        /// <summary>
        /// Result of ManagedFCCmd.GetUserInfo at startup. SendMailImpl refuses to send file
        /// attachments while this is anything but SUCCESS, and GetSuperTipMessage turns it into a
        /// user message.
        /// </summary>
        private ManagedFCCmd.MFCCmdRET addInStatus;
        /// <summary>
        /// Template ID restored from the registry at startup and replaced by the ID of each send
        /// that reaches the save step; ThisAddIn_Quit writes it back.
        /// </summary>
        private UInt64 initialPresetID = 0;

        /// <summary>
        /// Ribbon object handed to Office by CreateRibbonExtensibilityObject and refreshed through
        /// RefreshButton.
        /// </summary>
        private FCCustomRibbon fcRibbon = new FCCustomRibbon();
        private object missing = System.Type.Missing;

        /// <summary>
        /// Tracks one attachment through a send: the item's attachment, the plain copy saved to
        /// disk (srcPath) and the encrypted file Encrypt produced (destPath).
        /// </summary>
        private class attachmentProfile
        {
            /// <summary>
            /// Set in the encrypt loop before SaveAsFile. The over-size path in the replace loop
            /// re-adds this plain copy to the item.
            /// </summary>
            public string srcPath;
            public string destPath;
            public Attachment attachment;

            /// <summary>
            /// Both paths start out empty. destPath stays empty unless Encrypt returns SUCCESS,
            /// and the replace loop skips any profile whose destPath is empty.
            /// </summary>
            public attachmentProfile(Attachment attachment)
            {
                srcPath = string.Empty;
                destPath = string.Empty;
                this.attachment = attachment;
            }
        }
        /// <summary>
        /// Base for both send dialogs: a fixed, centered, auto-sizing 640x160 window with the
        /// information icon at the top left. Subclasses add the message label and the buttons.
        /// </summary>
        private class formEncryptDialog : Form 
        {
            public formEncryptDialog()
            {
                //フォーム作成
                Text = "RalraLix";                             
                ShowIcon = false;            
                FormBorderStyle = FormBorderStyle.FixedDialog;  
                MaximizeBox = false;                            
                MinimizeBox = false;                            
                StartPosition = FormStartPosition.CenterScreen;
                ClientSize = new Size(640, 160);
                // With AutoSize the form grows to fit a wide label added later. The subclasses
                // detect this by reading Width after adding their label.
                AutoSize = true;

                // 画像表示
                PictureBox picBox = new PictureBox();
                picBox.Size = new Size(70, 90);
                this.Controls.Add(picBox);

                // The information icon is drawn into a 70x90 bitmap.
                Bitmap icon = new Bitmap(70, 90);
                using (Graphics graphics = Graphics.FromImage(icon))
                {
                    graphics.DrawIcon(SystemIcons.Information, 30, 30);
                }
                picBox.Image = icon;
            }
        }

        /// <summary>
        /// Dialog shown when a template is known. OK encrypts with that template, No sends without
        /// encrypting, and Cancel stops the send; SendMailImpl acts on the DialogResult.
        /// </summary>
        private class formEncryptDialogWithTemplate : formEncryptDialog
        {
            public formEncryptDialogWithTemplate(UInt64 _presetID)
                : base()
            {
                //テンプレート名
                string TemplateName = ManagedFCCmd.GetPresetName(_presetID);
                // Long names are cut to keep the dialog narrow. For example, a 35-character name
                // becomes its first 30 characters followed by "...", 33 characters in all.
                if (TemplateName.Length > MAX_TEMPLATE_LENGTH)
                {
                    TemplateName = TemplateName.Remove(MAX_TEMPLATE_LENGTH) + "...";
                }
                // メッセージ表示
                Label msg = new Label();
                // Japanese UI wraps the template name in corner brackets; other languages use
                // square brackets.
                if(FCCustomRibbon.settingLanguage == "ja-JP")
                    msg.Text = String.Format("{0}\n\n「{1}」",Properties.Resources.IDMSG_003, TemplateName);
                else
                    msg.Text = String.Format("{0}\n\n[{1}]", Properties.Resources.IDMSG_003, TemplateName);
                msg.Location = new Point(80, 35);
                msg.AutoSize = true;
                msg.Font = new Font(SystemFonts.DialogFont.Name,10);
                this.Controls.Add(msg);

                // メッセージボックスの長さ取得
                int width = this.Width;

                // Width exceeds 640 only when AutoSize widened the form for the label, and 25
                // pixels are then added as margin. The buttons below still use the width read
                // before this change.
                if (width > 640)
                {
                    this.Width = width + 25;
                }

                // OKボタン(暗号化して送信)
                Button btnYes = new Button();        
                btnYes.DialogResult = DialogResult.OK;         
                btnYes.Text = Properties.Resources.IDSTR_COMMON_YES;
                btnYes.FlatStyle = FlatStyle.System;            
                // Buttons are right-aligned from the measured width. At 640, the Yes, No and
                // Cancel buttons start at 310, 420 and 530, each 100 wide with 10 pixels between,
                // so Cancel ends at 630.
                btnYes.Location = new Point(width-330, 120);
                btnYes.Size = new Size(100, 30);
                btnYes.Font = new Font(SystemFonts.DialogFont.Name, 10);
                this.Controls.Add(btnYes);

                // NOボタン(暗号化せずに送信)
                Button btnNo = new Button();        
                btnNo.DialogResult = DialogResult.No;         
                btnNo.Text = Properties.Resources.DIALOG_TEXT_002;
                btnNo.FlatStyle = FlatStyle.System;            
                btnNo.Location = new Point(width - 220, 120);
                btnNo.Size = new Size(100, 30);
                btnNo.Font = new Font(SystemFonts.DialogFont.Name, 10);
                this.Controls.Add(btnNo);

                // Cancelボタン(これ以上何もしなくてOK)
                Button btnCancel = new Button();
                btnCancel.DialogResult = DialogResult.Cancel;             
                btnCancel.Text = Properties.Resources.IDSTR_COMMON_CANCEL;
                btnCancel.FlatStyle = FlatStyle.System;            
                btnCancel.Location = new Point(width - 110, 120);
                btnCancel.Size = new Size(100, 30);
                btnCancel.Font = new Font(SystemFonts.DialogFont.Name, 10);
                this.Controls.Add(btnCancel);
            }
        }

        /// <summary>
        /// Dialog shown when no usable template is known. OK sends the item without encrypting, and
        /// Cancel stops the send.
        /// </summary>
        private class formEncryptDialogWithoutTemplate : formEncryptDialog
        {
            public formEncryptDialogWithoutTemplate()
            : base()
            {
                // メッセージ表示
                Label msg = new Label();
                msg.Text = String.Format("{0}", Properties.Resources.IDMSG_019);
                msg.Location = new Point(80, 48);
                msg.AutoSize = true;
                msg.Font = new Font(SystemFonts.DialogFont.Name,10);
                this.Controls.Add(msg);

                // メッセージボックスの長さ取得
                int width = this.Width;

                if (width > 640)
                {
                    this.Width = width + 25;
                }

                // OKボタン(暗号化せずに送信)
                Button btnOk = new Button();        
                btnOk.DialogResult = DialogResult.OK;         
                btnOk.Text = Properties.Resources.DIALOG_TEXT_002;
                btnOk.FlatStyle = FlatStyle.System;            
                // At a width of 640, OK and Cancel start at 420 and 530, the same right-hand slots
                // as No and Cancel in the template dialog.
                btnOk.Location = new Point(width-220, 120);
                btnOk.Size = new Size(100, 30);
                btnOk.Font = new Font(SystemFonts.DialogFont.Name, 10);
                this.Controls.Add(btnOk);

                // Cancelボタン(これ以上何もしなくてOK)
                Button btnCancel = new Button();
                btnCancel.DialogResult = DialogResult.Cancel;             
                btnCancel.Text = Properties.Resources.IDSTR_COMMON_CANCEL;
                btnCancel.FlatStyle = FlatStyle.System;            
                btnCancel.Location = new Point(width - 110, 120);
                btnCancel.Size = new Size(100, 30);
                btnCancel.Font = new Font(SystemFonts.DialogFont.Name, 10);
                this.Controls.Add(btnCancel);
            }
        }

        /// <summary>
        /// Common view of mail, meeting and sharing items, so SendMailImpl can read attachments,
        /// recipients and body format the same way. MailType selects the cast ItemSave uses, and
        /// originalItem is the object it saves.
        /// </summary>
        private class commonItem
        {
            public Attachments Attachments;
            /// <summary>
            /// Decides where a replacement attachment is inserted: rich text reuses the old
            /// attachment's Position, and other formats its Index.
            /// </summary>
            public OlBodyFormat BodyFormat;
            public string EntryID;
            public Recipients Recipients;
            public string MailType;
            public object originalItem;

            public commonItem(
                                Attachments _Attachments,
                                OlBodyFormat _BodyFormat,
                                string _EntryID,
                                Recipients _Recipients,
                                string _MailType,
                                object _Item
                             )
            {
                Attachments = _Attachments;
                BodyFormat = _BodyFormat;
                EntryID = _EntryID;
                Recipients = _Recipients;
                MailType = _MailType;
                originalItem = _Item;
            }
        }
        
        /// <summary>
        /// Reads the template ID stored by ThisAddIn_Quit. It returns 0 when the key or value is
        /// missing, is not a string value, or does not parse, and logs any exception.
        /// </summary>
        private UInt64 LoadInitialPresetID ()
        {
            UInt64 ret = 0;

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\BraviTor"))
                {
                    if (key != null && key.GetValue("lastPresetID") != null && key.GetValueKind("lastPresetID") == RegistryValueKind.String)
                    {
                        // UInt64.Parse throws on empty, non-numeric or out-of-range text. That
                        // lands in the catch with ret still 0.
                        ret = UInt64.Parse((string)key.GetValue("lastPresetID"));
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160012, string.Format ("Failed to load last presetID. ex={0}", ex.ToString()));
                return ret;
            }
        }

        internal UInt64 InitialPresetID
        {
            get
            {
                return initialPresetID;
            }
        }

        /// <summary>
        /// Maps the startup status to a user message. The timeout, invalid-command and unknown
        /// codes, and any status not listed, give an empty string, so the caller's text then begins
        /// with just the numeric code.
        /// </summary>
        private String GetSuperTipMessage()
        {
            switch (Globals.ThisAddIn.AddInStatus)
            {
                //サイト追加エラー
                case ManagedFCCmd.MFCCmdRET.E_MFC_FCCMD_NOTFOUND:
                    return Properties.Resources.IDMSG_006;
                //プリセットがない
                case ManagedFCCmd.MFCCmdRET.E_MFC_USER_HAS_NO_PRESET:
                    return Properties.Resources.IDMSG_004;
                //HOMEDIRが取得できない
                case ManagedFCCmd.MFCCmdRET.E_MFC_WORKDIR:
                    return Properties.Resources.IDMSG_008;
                //setting.jsonが壊れている, ディスク容量不足, 書き込み権限がない
                case ManagedFCCmd.MFCCmdRET.E_FILE_IO:
                    return Properties.Resources.IDMSG_011;
                //init時にRESTなどで通信エラー
                case ManagedFCCmd.MFCCmdRET.E_CLIENT_DATA:
                    return Properties.Resources.IDMSG_007;

                case ManagedFCCmd.MFCCmdRET.E_TIMEOUT:
                case ManagedFCCmd.MFCCmdRET.E_INVALID_COMMAND:
                case ManagedFCCmd.MFCCmdRET.E_UNKNOWN:
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Appends the code and, when a file name is given, a file line. ("Msg", -204) gives "Msg
        /// (-204)"; adding "a.txt" yields "Msg (-204)", two line breaks, then the IDMSG_012 label,
        /// ": " and "a.txt".
        /// </summary>
        private string CreateDialogMessage(string Message, int ErrorCode, string FileName = "")
        {
            string retMsg = Message;
            retMsg += " (" + ErrorCode + ")";

            if (String.IsNullOrEmpty(FileName))
                return retMsg;

            retMsg += "\n\n";
            retMsg += Properties.Resources.IDMSG_012 + ": " + FileName;
            return retMsg;
        }
        /// <summary>
        /// Saves an attachment under its own file name in a fresh numbered folder below the work
        /// directory and returns the full path. SendMailImpl uses it for the sharing metadata
        /// check.
        /// </summary>
        public static String FileOutAttachment(Attachment attachment)
        {
            string destPath = Path.Combine(NumberingDir(   Path.Combine(ManagedFCCmd.GetWorkDirPath(), HEADER_WORKDIR)   ), attachment.FileName);
            
            // DirectoryInfo is built on the file path only to get its Parent, the numbered folder,
            // which NumberingDir does not create.
            DirectoryInfo attDir = new DirectoryInfo(destPath);
            DirectoryInfo parentDir = attDir.Parent;

            if(false == Directory.Exists(parentDir.FullName))
            {
                parentDir.Create();
            }

            attachment.SaveAsFile(destPath);
            return destPath;
        }

        /// <summary>
        /// Runs for one outgoing item and decides through Cancel whether Outlook sends it: leaving
        /// Cancel false sends the item in its current state, and setting it true stops the send. It
        /// filters attachments, checks status and template, asks the user, encrypts each
        /// attachment, swaps the results into the item and saves it. Any failure along the way
        /// shows a message with a negative code or the tool's return code, then cancels.
        /// </summary>
        private void SendMailImpl(commonItem mail, ref bool Cancel)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160020, string.Format ("Send mail start. EntryID={0}, BodyFormat={1}, Attachment count={2}", mail.EntryID, mail.BodyFormat, mail.Attachments.Count));
            // attachmentProfileのリストを作る
            List<attachmentProfile> attachmentProfiles = new List<attachmentProfile>();

            // attachmentの数だけループ
            foreach(Attachment attachment in mail.Attachments )
            {
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160021, string.Format ("attachment:{0}",attachment.DisplayName));

                //EmbeddedImageの場合、スキップする
                if (attachment.PropertyAccessor.GetProperty(PR_ATTACH_FLAGS) != 0                                       //attach flagに0以外がセットされているか
                    || !string.IsNullOrEmpty(attachment.PropertyAccessor.GetProperty(PR_ATTACH_CONTENT_ID))              //PR_ATTACH_CONTENT_IDが空でないか
                    || attachment.Type == OlAttachmentType.olOLE)                                                      //オブジェクトタイプがOLEの場合は、EmbeddedImageと判断する
                {
                    Logger.LogOut(Logger.LOG_LEVEL.INFO, 160022, string.Format ("This attachment is embedded image. name={0}", attachment.DisplayName));
                    continue;
                }

                // Process -update start- for Sharing Item
                try
                {
                    // A sharing invitation carries its metadata as an attachment, which is written
                    // to disk and parsed. When its root element is SharingMessage it is kept
                    // unencrypted; any other sharing_metadata.xml falls through and is encrypted
                    // like a normal file.
                    if (mail.MailType == "Outlook.SharingItem" && attachment.FileName == "sharing_metadata.xml")
                    {
                        string sharingXmlPath = FileOutAttachment(attachment);
                        Logger.LogOut(Logger.LOG_LEVEL.INFO, 160045, string.Format("sharingXmlPath=<{0}>", sharingXmlPath));

                        string xmlItem = XElement.Load(sharingXmlPath).ToString();
                        if (xmlItem.StartsWith("<SharingMessage") && xmlItem.EndsWith("</SharingMessage>"))
                        {
                            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160043, "skipped encryption for sharing_metadata.xml");
                            continue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure saving or parsing the metadata cancels the whole send with -222
                    // rather than sending it unchecked.
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160049, "Failed check for SharingItem metadata. ex=" + ex.ToString());
                    MessageBox.Show(Properties.Resources.IDMSG_018 + " (-222)" + "\n\n" + Properties.Resources.IDMSG_021 + ": " + ex.Message,
                        "RalraLix", MessageBoxButtons.OK);

                    Cancel = true;
                    return;
                }
                // Process -update finish- for Sharing Item

                attachmentProfiles.Add(new attachmentProfile(attachment));
            }

            // 添付ファイルが添付されていない場合
            if (attachmentProfiles.Count == 0)
            {
                // Returning here leaves Cancel untouched. A mail whose only attachments are inline
                // or sharing metadata is therefore sent without any dialog, even when the startup
                // status is an error.
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160023, "The mail has no attachments. Pass.");
                return;
            }

            // This logs the raw attachment count, which includes any skipped inline items, not
            // attachmentProfiles.Count.
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160024, string.Format ("The mail has attachments. count={0}", mail.Attachments.Count));
            // サイトがなかったらキャンセル
            if (addInStatus != ManagedFCCmd.MFCCmdRET.SUCCESS)
            {
                // A failing startup status blocks any mail with file attachments. The message
                // shows the status text, the numeric status, then IDMSG_009.
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160025, string.Format ("Addin is disable. Cancel to send mail. status={0}", addInStatus));
                string superTipMessage = GetSuperTipMessage();
                superTipMessage += " (" + ((int)Globals.ThisAddIn.addInStatus).ToString() + ")";
                superTipMessage += "\n" + Properties.Resources.IDMSG_009;
                MessageBox.Show(superTipMessage
                    , Properties.Resources.IDSTR_COMMON_RALRALIX, MessageBoxButtons.OK);
                Cancel = true;
                return;
            }

            // 一つでも暗号化する添付ファイルがあった場合は表示する
            bool isEncryptShow = true;

            // 未選択時の処理を行うかのフラグ
            if (FCCustomRibbon.templateUnselected)
            {
                // When the ribbon reports no template chosen, the flag starts false. Later checks
                // can only turn isEncryptShow off, never back on.
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160101, "Template is unselected, or selected template id is invalid.");
                isEncryptShow = false;
            }

            // PresetIDを取得する
            UInt64 presetID = 0;

            // The template comes from the window the user is sending from: a compose window uses
            // its inspector's choice, and the main window uses its explorer's.
            dynamic activeWindow = Application.ActiveWindow();

            if (activeWindow is Outlook.Inspector)
            {
                // インスペクタの場合
                presetID = OutlookInspectors.GetPresetID(activeWindow);
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160037, string.Format ("Inspector presetID={0}", presetID));
            }
            else if (activeWindow is Outlook.Explorer)
            {
                // エクスプローラの場合
                //複数選択はメールが0以上に
                if (activeWindow.Selection.Count > 0 && activeWindow.Selection[1] is Outlook.MailItem)  //返信など不正な操作は暗号化しない
                {
                    presetID = OutlookExplorers.GetPresetID(activeWindow);
                    Logger.LogOut(Logger.LOG_LEVEL.INFO, 160026, string.Format ("Explorer presetID={0}", presetID));
                }
                else
                {
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160027
                        , string.Format("Mail Unselected. count={0} type={1}"
                                        , (object)activeWindow.Selection.Count, (object)(activeWindow.Selection.Count > 0 ? activeWindow.Selection[1].GetType() : null)));
                    // メールが選択されていない場合終了
                    MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_018, -201),
                    "RalraLix", MessageBoxButtons.OK);
                    Cancel = true;
                    return;
                }
            }
            else
            {
                // Neither an inspector nor an explorer is active, so no template can be read; the
                // send is cancelled with -202.
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160028, "No window is opened.");
                // ウィンドウが開かれていない場合
                MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_018, -202),
                    "RalraLix", MessageBoxButtons.OK);
                    Cancel = true;
                return;
            }

            // プリセットIDが0の場合はカスタム扱いとする
            if (presetID == 0)
            {
                // presetID 0 means no template, so the without-template dialog is offered instead.
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160029, "Template is unselected. presetID equal zero.");
                isEncryptShow = false;
            }

            // テンプレート名が取得できない場合(FCプロダクトキー認証など)
            var presetName = ManagedFCCmd.GetPresetName(presetID);
            // An ID the tool cannot name also falls back to the without-template dialog, since the
            // template dialog would show an empty name.
            if (String.IsNullOrEmpty(presetName))
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160046, string.Format ("Disable to get template name. presetID=<{0}>", presetID));
                isEncryptShow = false;
            }

            // The result stays None when forceEncrypt skips both dialogs, which leads straight to
            // encryption.
            DialogResult result = DialogResult.None;

            //-update- start 172194 add file option "forceEncrypt" for adding bypass from PPAP
            // "使用する暗号化テンプレートによる暗号化を強制するか" {0：強制しない、1：強制する}
            //切り替え方法 regedit: HKEY_CURRENT_USER\Software\BraviTor > 文字列 forceEncrypt 0 or 1
            bool forceEncrypt = false;
            // Only a string value of exactly "1" forces encryption; a missing key, another value
            // kind or a read error leaves it off. When forced, neither dialog appears, and the
            // code encrypts with whatever presetID was found, 0 included.
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\BraviTor"))
                {
                    if (key != null && key.GetValue("forceEncrypt") != null && key.GetValueKind("forceEncrypt") == RegistryValueKind.String && key.GetValue("forceEncrypt").Equals("1"))
                    {
                        //暗号化せずメール送信、の選択肢を除去する
                        forceEncrypt = true;
                    }
                }
            }catch (Exception ex)
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160038, string.Format("Failed to get forceEncrypt regkey. ex={0}", ex.ToString()));
            }
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160039, string.Format("forceEncrypt : {0}", forceEncrypt));

            //encrypt selection is not forced, then dialog
            if(!forceEncrypt)
            { 
                // テンプレート設定済みの場合はローカルテンプレート名表示
                if(isEncryptShow)
                {
                    // The using block disposes the form after ShowDialog, because a modal form is
                    // not disposed when it closes.
                    using (formEncryptDialogWithTemplate form = new formEncryptDialogWithTemplate(presetID))
                    {
                        try
                        {
                            result = form.ShowDialog();
                        }
                        catch (Exception e)
                        {
                            //通常起きないエラー
                            Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160040, string.Format("Failed to show message box with selectedTemplate. ex={0}", e.ToString()));
                            Cancel = true;
                            return;
                        }
                    }
                    // Cancelを押した場合処理を中断する
                    if (result == DialogResult.Cancel)
                    {
                        Logger.LogOut(Logger.LOG_LEVEL.INFO, 160030, "Sending mail is cancelled from dialog with template.");
                        Cancel = true;
                        return;
                    }

                    // No sends the item unencrypted, while OK falls through to the encryption
                    // below.
                    if (result == DialogResult.No)
                    {
                        Logger.LogOut(Logger.LOG_LEVEL.INFO, 160031, "Sending mail by no encrption from dialog with template.");
                        Cancel = false;
                        return;
                    }
                
                }
                else　//テンプレートが選択されていない場合
                {
                    // テンプレート未選択の場合はメッセージを表示する。
                    // Noを押した場合は終了する。
                    using (formEncryptDialogWithoutTemplate form = new formEncryptDialogWithoutTemplate())
                    {
                        try
                        {
                            result = form.ShowDialog();
                        }
                        catch (Exception e)
                        {
                            Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160072, string.Format("Failed to show message box without selectedTemplate. ex={0}", e.ToString()));
                            Cancel = true;
                            return;
                        }
                    }

                    // Cancelを押した場合処理を中断する
                    if (result == DialogResult.Cancel)
                    {
                        Logger.LogOut(Logger.LOG_LEVEL.INFO, 160073, "Sending mail is cancelled from dialog without template.");
                        Cancel = true;
                        return;
                    }

                    // OK here means send without encrypting. Closing the window with its close box
                    // yields Cancel.
                    if (result == DialogResult.OK)
                    {
                        Logger.LogOut(Logger.LOG_LEVEL.INFO, 160074, "Sending mail by no encrption from dialog without template.");
                        Cancel = false;
                        return;
                    }
                }
            }
            
            //-update- end 172194 add file option "forceEncrypt"
        
            // RalraLix用ディレクトリ
            string WorkDirPath = ManagedFCCmd.GetWorkDirPath();
            
            // ディレクトリ作成
            try
            {
                // ディレクトリが存在しない場合は作成する
                if (!Directory.Exists(WorkDirPath))
                {
                    Logger.LogOut(Logger.LOG_LEVEL.INFO, 160075, "Create work dir.");
                    DirectoryInfo dirInfo = new DirectoryInfo(WorkDirPath);
                    dirInfo.Create();
                }
            }
            catch (Exception e)
            {
                // A work directory that cannot be created cancels the send with -210 before any
                // attachment is touched.
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160076, string.Format ("Failed to prepare work dir. ex={0}, dir={1}", e.ToString(), WorkDirPath));
                MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_011, -210),
                    "RalraLix", MessageBoxButtons.OK);
                    Cancel = true;
                return;
            }

            // 添付ファイル
            // 上書きできないため削除してからコピーする。
            ManagedFCCmd.CleanRalraLixWorkDir();

            //メール受信者
            List<string> recipients = new List<string>();
            // Each recipient's SMTP address is read through MAPI and passed to Encrypt with every
            // file.
            foreach (Recipient recipient in mail.Recipients)
            {
                recipients.Add(recipient.PropertyAccessor.GetProperty(PR_SMTP_ADDRESS).ToString());
            }

            // First pass: every attachment is saved and encrypted before any is replaced. A
            // failure on a later file therefore cancels the send while the item still holds all
            // its original attachments.
            for(int i = 0; i < attachmentProfiles.Count; i++)
            {
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160032, string.Format ("Encrypt attachment. name={0}", attachmentProfiles[i].attachment.FileName));
                // Each file gets its own numbered folder and keeps its original name, even when
                // two attachments share a name. The folder is created just below, so the next
                // NumberingDir call sees that number taken; with attr_1 made, the next file goes
                // to attr_2.
                attachmentProfiles[i].srcPath = Path.Combine(NumberingDir(  Path.Combine(WorkDirPath, HEADER_WORKDIR)  ), attachmentProfiles[i].attachment.FileName);
                string retDestPath = string.Empty;

                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(attachmentProfiles[i].srcPath));
                }
                catch
                {
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160036, string.Format("Failed to create directory={0}", attachmentProfiles[i].srcPath));
                    MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_020, -211, attachmentProfiles[i].attachment.FileName),
                        Properties.Resources.IDSTR_COMMON_RALRALIX, MessageBoxButtons.OK);
                    Cancel = true;
                    return;
                }

                try
                {
                    // If the attachment cannot be saved to disk, the send is cancelled with -204.
                    attachmentProfiles[i].attachment.SaveAsFile(attachmentProfiles[i].srcPath);
                }
                catch
                {
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160033, string.Format ("Failed to Copy file={0}", attachmentProfiles[i].srcPath));
                    MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_011, -204),
                        Properties.Resources.IDSTR_COMMON_RALRALIX, MessageBoxButtons.OK);
                    Cancel = true;
                    return;
                }

                // Encrypt fills retDestPath with the encrypted file's path. It is copied into
                // destPath only on SUCCESS.
                ManagedFCCmd.MFCCmdRET retCode = ManagedFCCmd.Encrypt(presetID, attachmentProfiles[i].srcPath ,ref retDestPath, recipients);
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160034, string.Format ("ret={0}", retCode));

                // Every code except SUCCESS and the two already-protected codes stops the send
                // with a message. File-specific errors also name the file.
                switch (retCode)
                {
                    case ManagedFCCmd.MFCCmdRET.SUCCESS:
                        attachmentProfiles[i].destPath = retDestPath;
                        break;

                    case ManagedFCCmd.MFCCmdRET.E_PROHIBITION_FBFF_EXT:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_014, (int)ManagedFCCmd.MFCCmdRET.E_PROHIBITION_FBFF_EXT, attachmentProfiles[i].attachment.FileName),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_NOT_CAD_LICENSED:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_016, (int)ManagedFCCmd.MFCCmdRET.E_NOT_CAD_LICENSED, attachmentProfiles[i].attachment.FileName),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_DISALLOWED_POLICY:
                        // A policy refusal reads differently when the template has no name:
                        // IDMSG_002 with -205 instead of IDMSG_017 with the policy code.
                        if(String.IsNullOrEmpty(ManagedFCCmd.GetPresetName(presetID)))
                        {
                            MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_002, -205),
                            "RalraLix", MessageBoxButtons.OK);
                        }
                        else
                        {
                            MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_017, (int)ManagedFCCmd.MFCCmdRET.E_DISALLOWED_POLICY),
                            "RalraLix", MessageBoxButtons.OK);
                        }
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_CLIENT_DATA:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_007, (int)ManagedFCCmd.MFCCmdRET.E_CLIENT_DATA),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_LICENSE:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_022, (int)ManagedFCCmd.MFCCmdRET.E_LICENSE),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_DEVICE_PROHIBITED:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_023, (int)ManagedFCCmd.MFCCmdRET.E_DEVICE_PROHIBITED),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_NETWORK:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_024, (int)ManagedFCCmd.MFCCmdRET.E_NETWORK),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_FILE_IO:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_011, (int)ManagedFCCmd.MFCCmdRET.E_FILE_IO),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;

                    case ManagedFCCmd.MFCCmdRET.E_RECIPIENTS_OVER:
                    case ManagedFCCmd.MFCCmdRET.E_TIMEOUT:
                    // Recipient-count, timeout and any unlisted code share one message with -206
                    // and the file name.
                    default:
                        MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_018, -206, attachmentProfiles[i].attachment.FileName),
                        "RalraLix", MessageBoxButtons.OK);
                        Cancel = true;
                        return;


                    //--update-- for use encrypted attachment file without encrypt
                    case ManagedFCCmd.MFCCmdRET.E_FILE_IS_FBFF:
                    // The file is already in a protected format, so it is left as is. continue
                    // moves to the next attachment with destPath still empty, and the replace loop
                    // keeps the original attachment.
                    case ManagedFCCmd.MFCCmdRET.E_FILE_IS_FFF:
                        continue;
                }
            }

            // Second pass: each encrypted file is swapped into the item wherever Encrypt
            // succeeded.
            for(int i = 0; i < attachmentProfiles.Count; i++)
            {
                if (!String.IsNullOrEmpty(attachmentProfiles[i].destPath))
                {
                    Logger.LogOut(Logger.LOG_LEVEL.INFO, 160035, string.Format ("Replace attachment. delete={0}, add={1}", attachmentProfiles[i].attachment.FileName, attachmentProfiles[i].destPath));

                    try
                    {
                        // 暗号化ファイルを添付ファイルとして追加
                        // 元添付ファイルの位置
                        int attIndex;
                        // The position is read before Delete removes the old attachment. Rich text
                        // reuses the old attachment's body Position; other formats pass its Index
                        // to Attachments.Add.
                        if (mail.BodyFormat == OlBodyFormat.olFormatRichText)
                        {
                            attIndex = attachmentProfiles[i].attachment.Position;
                        }
                        else
                        {
                            attIndex = attachmentProfiles[i].attachment.Index;
                        }

                        // 元ファイルを削除
                        attachmentProfiles[i].attachment.Delete();
                        // 措置のためにここで追加する
                        // PLAINの場合 末尾
                        // RTFの場合　削除した場所
                        mail.Attachments.Add(attachmentProfiles[i].destPath, OlAttachmentType.olByValue, attIndex, Path.GetFileName(attachmentProfiles[i].destPath));
                    }
                    catch (Exception e)
                    {
                        // ファイルパスからファイル名を取得
                        string encFileName = Path.GetFileName(attachmentProfiles[i].srcPath);
                        // When the size limit is hit, the original may already be deleted, so the
                        // plain copy at srcPath is put back before cancelling. Its position is the
                        // profile count; for example, one profile gives index 1.
                        if (e.HResult == E_REPLACE_OVER_SIZE) // 添付ファイル総量超過時
                        {
                            int addFileIndex = attachmentProfiles.Count;   //EX) 1 ==> index 1
                            mail.Attachments.Add(attachmentProfiles[i].srcPath, OlAttachmentType.olByValue, addFileIndex, encFileName);
                            MessageBox.Show(CreateDialogMessage(Properties.Resources.IDMSG_015, E_REPLACE_OVER_SIZE, encFileName),
                            "RalraLix", MessageBoxButtons.OK);
                            Cancel = true;
                            return;
                        }
                        else
                        {
                            // Any other failure shows the exception text with -207 and cancels.
                            // Attachments replaced in earlier iterations remain replaced in the
                            // open item.
                            MessageBox.Show(CreateDialogMessage(e.Message, -207, encFileName),
                            "RalraLix", MessageBoxButtons.OK);
                            Cancel = true;
                            return;
                        }
                    }
                }
            }

            // CloseedThisAddInでPresetIDを記録する
            initialPresetID = presetID;

            try
            {
                // Saving keeps the swapped attachments before Outlook sends. ItemSave returns
                // false for an unrecognized MailType, which cancels the send.
                if (!ItemSave(mail))
                {
                    Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // A save that throws cancels the send with -250 and shows the exception message.
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160050, "Failed ItemSave. ex=" + ex.ToString());
                MessageBox.Show(Properties.Resources.IDMSG_018 + " (-250)" + "\n\n" + Properties.Resources.IDMSG_021 + ": " + ex.Message,
                    "RalraLix", MessageBoxButtons.OK);
                Cancel = true;
            }

            return;
        }

        /// <summary>
        /// Saves the original item through the interface its MailType names. Any other MailType is
        /// logged and reported as false.
        /// </summary>
        private bool ItemSave(commonItem _Item)
        {
            if (_Item.MailType == "Outlook.MailItem")
            {
                (_Item.originalItem as MailItem).Save();
            }
            else if (_Item.MailType == "Outlook.MeetingItem")
            {
                (_Item.originalItem as MeetingItem).Save();
            }
            else if (_Item.MailType == "Outlook.SharingItem")
            {
                (_Item.originalItem as SharingItem).Save();
            }
            else if (_Item.MailType == "Outlook.TaskItem")
            {
                (_Item.originalItem as TaskRequestItem).Save();
            }
            else
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160042, "Failed Save Item. This is Unknown Item.");
                return false;
            }
            // perform "Save" after converting _Item.originalItem(<=)MailItem, Meeting, Sharing, 

            return true;
        }

        /// <summary>
        /// ItemSend handler. It routes mail, meeting and sharing items into SendMailImpl, lets task
        /// requests through untouched, and offers the send-unencrypted dialog for anything else.
        /// Any exception cancels the send with -221.
        /// </summary>
        private void SendMail(object Item, ref bool Cancel)
        {
            try
            {
                if (Item is MailItem)
                {
                    MailItem mail = Item as MailItem;
                    commonItem commonMail = new commonItem(mail.Attachments, mail.BodyFormat, mail.EntryID, mail.Recipients, "Outlook.MailItem", Item);
                    SendMailImpl(commonMail, ref Cancel);
                }
                else if (Item is MeetingItem)
                {
                    MeetingItem mail = Item as MeetingItem;
                    // Meeting items are given plain body format, so their replacement uses Index
                    // rather than Position.
                    commonItem commonMail = new commonItem(mail.Attachments, OlBodyFormat.olFormatPlain, mail.EntryID, mail.Recipients, "Outlook.MeetingItem", Item);
                    SendMailImpl(commonMail, ref Cancel);
                }
                else if (Item is SharingItem)
                {
                    SharingItem mail = Item as SharingItem;
                    commonItem commonMail = new commonItem(mail.Attachments, mail.BodyFormat, mail.EntryID, mail.Recipients, "Outlook.SharingItem", Item);
                    SendMailImpl(commonMail, ref Cancel);
                }
                else if(Item is TaskRequestItem)
                {
                    Logger.LogOut(Logger.LOG_LEVEL.INFO, 160051, "Sending TaskRequestMail.");
                    // Task requests are sent without checks or encryption.
                    Cancel = false;
                    return;
                }
                else
                {
                    //---
                    // For UNKNOWN item type
                    // Dialog 添付ファイル暗号化しない
                    //
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160044, "Unknown MailItem");

                    // Other item types are not encrypted here; the user chooses to send as is or
                    // cancel.
                    displayUnencryptionDialog(Item, ref Cancel);
                    return;
                }
                
            }

            catch (Exception ex)
            {
                Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160041, string.Format ("Failed SendMail. ex={0}", ex.ToString()));
                MessageBox.Show(Properties.Resources.IDMSG_018 + " (-221)" + "\n\n" + Properties.Resources.IDMSG_021 + ": " + ex.Message,
                    "RalraLix", MessageBoxButtons.OK);
                Cancel = true;
            }
            return;
        }

        /// <summary>
        /// Shows the without-template dialog. OK lets the send go on, while Cancel or a failure to
        /// show the dialog stops it.
        /// </summary>
        private void displayUnencryptionDialog(object Item, ref bool Cancel)
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160061, "Send mail start.");

            DialogResult result = DialogResult.None;

            using (formEncryptDialogWithoutTemplate form = new formEncryptDialogWithoutTemplate())
            {
                try
                {
                    result = form.ShowDialog();
                }
                catch (Exception e)
                {
                    Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160062, string.Format("Failed to show message box at displayUnencryptionDialog. ex={0}", e.ToString()));
                    Cancel = true;
                    return;
                }
            }

            // Cancelを押した場合処理を中断する
            if (result == DialogResult.Cancel)
            {
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160063, "Sending mail is cancelled at displayUnencryptionDialog.");
                Cancel = true;
                return;
            }

            if (result == DialogResult.OK)
            {
                Logger.LogOut(Logger.LOG_LEVEL.INFO, 160064, "Sending mail by no encrption at displayUnencryptionDialog.");
                Cancel = false;
                return;
            }
        }
        /// <summary>
        /// Returns the first path dirPath_N, counting from 1, that names neither a folder nor a
        /// file, without creating it. For example, with attr_1 and attr_2 present it returns
        /// attr_3.
        /// </summary>
        public static String NumberingDir(String dirPath)
        {

            String path = String.Empty;
            //---
            // _1から順に数字が使われていないディレクトリを探す
            for (UInt32 i = 1; i < UInt32.MaxValue; i++)
            {
                path = dirPath + "_" + i.ToString();

                // A file with that name also counts as taken, since no folder could be created at
                // that path.
                if (Directory.Exists(path) || File.Exists(path))
                {
                    continue;
                }
                else
                {
                    // The loop stops at the first gap, so numbers freed by deleted folders are
                    // reused.
                    numberingPathIndex = i;
                    break;
                }
            }

            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160080, string.Format ("numberingPath={0}", path));
            return path;
        }

    /// <summary>
    /// Read-only view of the status set at startup.
    /// </summary>
    internal ManagedFCCmd.MFCCmdRET AddInStatus
    {
        get
        {
            return addInStatus;
        }
    }

        /// <summary>
        /// Returning the field gives Office the same ribbon instance that RefreshButton later
        /// updates.
        /// </summary>
        protected override Office.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return fcRibbon;
        }

        /// <summary>
        /// Quit handler. It clears the work directory and stores the last used template for the
        /// next LoadInitialPresetID.
        /// </summary>
        private void ThisAddIn_Quit()
        {
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160010, "BraviTor Quit.");
            ManagedFCCmd.CleanRalraLixWorkDir();

            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160011, string.Format("Save last presetID={0}", initialPresetID));
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\BraviTor"))
                {
                    // Stored as a string because LoadInitialPresetID accepts only a string value.
                    key.SetValue("lastPresetID", initialPresetID.ToString(), RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                Logger.LogOut(Logger.LOG_LEVEL.WARN, 160012, string.Format("Failed to set last presetID. ex={0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Opens the log, reads the user and templates through the tool, restores the template
        /// remembered at last quit and hooks Outlook's events. The main window that is already
        /// open raises no NewExplorer, so it is added here.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            Logger.InitLog(Logger.LOG_LEVEL.INFO, ManagedFCCmd.GetLogDir(), "OutlookAddIn", ".log");
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160001, "BraviTor Startup.");
            // In this file the status is set only here, so SendMailImpl uses this value for every
            // send until Outlook restarts.
            addInStatus = ManagedFCCmd.GetUserInfo();
            initialPresetID = LoadInitialPresetID();
            Logger.LogOut(Logger.LOG_LEVEL.INFO, 160002, string.Format("status={0}, last presetID={1}", addInStatus, initialPresetID));

            // SendMail runs on every ItemSend and can stop the send through its ref parameter.
            Application.ItemSend += new Outlook.ApplicationEvents_11_ItemSendEventHandler(SendMail);
            Application.Quit += new Outlook.ApplicationEvents_11_QuitEventHandler(ThisAddIn_Quit);
            Application.Inspectors.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(OutlookInspectors.Inspectors_NewInspector);
            Application.Explorers.NewExplorer += new Outlook.ExplorersEvents_NewExplorerEventHandler(OutlookExplorers.Explorers_NewExplorer);
            OutlookExplorers.AddExplorer(Application.ActiveExplorer());
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Called from FinishInitialization in the designer part; it connects the Startup and
        /// Shutdown events to the handlers here.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        /// <summary>
        /// Forwards a refresh request for one ribbon control to the ribbon object.
        /// </summary>
        public void RefreshButton(string controlName)
        {
            fcRibbon.RefreshRalraLixButton(controlName);
        }
}
}

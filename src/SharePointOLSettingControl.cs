/*
 * A WinForms settings panel edits the user name, password, target address and overwrite flag of
 * one SharePointOnlineActionImpl. Each control's change handler writes its value straight into the
 * held action and then raises SettingsValueChanged, so the parent sees every edit as it happens.
 * Assigning Action pushes the action's values back into the controls through UpdateUI, which in
 * turn fires those same change handlers. Connection tests run TestConnection and report the
 * outcome in a message box whose reading direction follows the control or the UI culture.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mivolix.Action.SharePointOnline;
using SharePointOnlineActionUI2.Properties;

namespace SharePointOLActionUI2
{
    /// <summary>
    /// Setting panel for the action plugin.
    /// </summary>
    public class SharePointOLSettingControl : UserControl
    {
        #region Private fields

        /// <summary>
        /// The action the panel edits in place; the parent reads and replaces it through Action, so
        /// the panel and the parent share this one object.
        /// </summary>
        SharePointOnlineActionImpl action = new SharePointOnlineActionImpl();
        private System.ComponentModel.IContainer components;
        private Label label2;
        private TextBox addressText;
        private CheckBox overwriteCheck;
        private Label label3;
        private TextBox userNameText;
        private Label label4;
        private TextBox passwordText;
        private Button testConnectionButton;

        #endregion

        #region Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public SharePointOLSettingControl()
        {
            // The constructor fills the action's defaults but never calls UpdateUI, so the text
            // boxes do not show these values until Action is assigned.
            InitializeComponent();
            action = new SharePointOnlineActionImpl();
            action.UserName = string.Empty;
            action.Password = string.Empty;
            try
            {
                // A fixed absolute address is parsed here; if parsing throws, the failure is
                // swallowed and TargetUri keeps whatever value it already had.
                action.TargetUri = new Uri(@"https://example.onmicrosoft.com/Shared Documents/");
            }
            catch
            {

            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the action object.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SharePointOnlineActionImpl Action
        {
            get
            {
                return action;
            }
            // Assigning null leaves the controls showing their old values, and later edits then
            // only raise the event without storing anything.
            set
            {
                action = value;
                this.UpdateUI();
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Updates the UI controls following data changes.
        /// </summary>
        private void UpdateUI()
        {
            // Each Text or Checked assignment below fires the matching change handler when the
            // value differs, so refreshing the panel writes the values back into the action and
            // may raise SettingsValueChanged several times.
            if (action != null)
            {
                if (action.TargetUri != null)
                {
                    // The address is written out with ToString and then parsed again by
                    // addressText_TextChanged, so TargetUri is replaced by a freshly parsed copy.
                    addressText.Text = action.TargetUri.ToString();
                }
                else
                {
                    addressText.Text = string.Empty;
                }
                userNameText.Text = action.UserName;
                passwordText.Text = action.Password;
                overwriteCheck.Checked = action.OverwriteFile;
            }
        }

        /// <summary>
        /// Event to notify the parent control that the settings have been changed.
        /// </summary>
        public event EventHandler SettingsValueChanged;

        private void addressText_TextChanged(object sender, EventArgs e)
        {
            if (action != null)
            {
                try
                {
                    // Only absolute URIs are accepted, so while the user is still typing (for
                    // example "https:" or an empty box) parsing throws and TargetUri becomes null.
                    // The event is raised anyway, so the parent can see the invalid state.
                    action.TargetUri = new Uri(this.addressText.Text, UriKind.Absolute);
                }
                catch 
                {
                    action.TargetUri = null;
                }
            }
            FireChange();
        }
        private void FireChange()
        {
            // The null check keeps raising the event harmless when no subscriber is attached.
            if (SettingsValueChanged != null)
            {
                SettingsValueChanged(this, EventArgs.Empty);
            }
        }

        private void passwordText_TextChanged(object sender, EventArgs e)
        {
            if (action != null)
            {
                action.Password = passwordText.Text;
            }
            FireChange();
        }

        private void userNameText_TextChanged(object sender, EventArgs e)
        {
            if (action != null)
            {
                action.UserName = userNameText.Text;
            }
            FireChange();
        }

        private void overwriteCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (action != null)
            {
                action.OverwriteFile = overwriteCheck.Checked;
            }
            FireChange();
        }

        /// <summary>
        /// Tests the stored action as it currently stands, including a null TargetUri, rather than
        /// the raw text in the boxes.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (action != null)
            {
                if (action.TestConnection())
                {
                    MessageBox.Show(this, Resources.Message_ConnectionTest_Success, Resources.Message_ConnectionTest_Title, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, GetMessageBoxOptions(this));
                }
                else
                {
                    MessageBox.Show(this, Resources.Message_ConnectionTest_Fail, Resources.Message_ConnectionTest_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, GetMessageBoxOptions(this));
                }
            }
        }

        /// <summary>
        /// Returns the options of the message box.
        /// </summary>
        /// <remarks>
        /// If RightToLeft of control parameter is Yes, MessageBoxOptions.RtlReading and 
        /// MessageBoxOptions.RightAlign are returned.
        /// Or, if TextInfo.IsRightToLeft of CultureInfo.CurrentUICulture is true, MessageBoxOptions.RtlReading and 
        /// MessageBoxOptions.RightAlign are returned.
        /// </remarks>
        /// <param name="control">The control object for checking right to left setting.</param>
        /// <returns>A value that specifies the options of the message box.</returns>
        static MessageBoxOptions GetMessageBoxOptions(Control control)
        {
            // Zero means no flags, which gives normal left-to-right text.
            MessageBoxOptions options = 0;

            // An explicit right-to-left control setting returns both flags at once. Otherwise the
            // UI culture decides, so a control set to No on a right-to-left culture still gets
            // both flags.
            if (control != null && control.RightToLeft == RightToLeft.Yes)
            {
                return MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            }

            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                options |= MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            }

            return options;
        }

        /// <summary>
        /// Builds a throwaway action from the current text, so the test never changes the stored
        /// action or its overwrite flag.
        /// </summary>
        private void testConnectionButton_Click(object sender, EventArgs e)
        {
            try
            {
                SharePointOnlineActionImpl newAction = new SharePointOnlineActionImpl();
                newAction.UserName = userNameText.Text;
                newAction.Password = passwordText.Text;
                // Unlike the address handler, this parse uses no UriKind. A parse error or an
                // exception from TestConnection both end in the catch below, so the user sees the
                // same failure message as for a false result.
                newAction.TargetUri = new Uri(addressText.Text);
                if (newAction.TestConnection())
                {
                    MessageBox.Show(this, Resources.Message_ConnectionTest_Success, Resources.Message_ConnectionTest_Title, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, GetMessageBoxOptions(this));
                }
                else
                {
                    MessageBox.Show(this, Resources.Message_ConnectionTest_Fail, Resources.Message_ConnectionTest_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, GetMessageBoxOptions(this));
                }
            }
            catch
            {
                MessageBox.Show(this, Resources.Message_ConnectionTest_Fail, Resources.Message_ConnectionTest_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, GetMessageBoxOptions(this));
            }
        }

        /// <summary>
        /// The action built here is only a check that the address parses and is then discarded. On
        /// success it raises SettingsValueChanged; on a parse error it shows the connection-failure
        /// message instead.
        /// </summary>
        private void siteItemListCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SharePointOnlineActionImpl newAction = new SharePointOnlineActionImpl();
                newAction.UserName = userNameText.Text;
                newAction.Password = passwordText.Text;
                newAction.TargetUri = new Uri(addressText.Text);
                FireChange();
            }
            catch
            {
                MessageBox.Show(this, Resources.Message_ConnectionTest_Fail, Resources.Message_ConnectionTest_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, GetMessageBoxOptions(this));
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when Dispose is called explicitly and only if the
            // designer created it; the child controls are released by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Auto-generated code

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointOLSettingControl));
            this.label2 = new System.Windows.Forms.Label();
            this.addressText = new System.Windows.Forms.TextBox();
            this.overwriteCheck = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.userNameText = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.passwordText = new System.Windows.Forms.TextBox();
            this.testConnectionButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // addressText
            // 
            resources.ApplyResources(this.addressText, "addressText");
            this.addressText.Name = "addressText";
            this.addressText.TextChanged += new System.EventHandler(this.addressText_TextChanged);
            // 
            // overwriteCheck
            // 
            resources.ApplyResources(this.overwriteCheck, "overwriteCheck");
            this.overwriteCheck.Name = "overwriteCheck";
            this.overwriteCheck.UseVisualStyleBackColor = true;
            this.overwriteCheck.CheckedChanged += new System.EventHandler(this.overwriteCheck_CheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // userNameText
            // 
            resources.ApplyResources(this.userNameText, "userNameText");
            this.userNameText.Name = "userNameText";
            this.userNameText.TextChanged += new System.EventHandler(this.userNameText_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // passwordText
            // 
            resources.ApplyResources(this.passwordText, "passwordText");
            this.passwordText.Name = "passwordText";
            this.passwordText.UseSystemPasswordChar = true;
            this.passwordText.TextChanged += new System.EventHandler(this.passwordText_TextChanged);
            // 
            // testConnectionButton
            // 
            resources.ApplyResources(this.testConnectionButton, "testConnectionButton");
            this.testConnectionButton.Name = "testConnectionButton";
            this.testConnectionButton.UseVisualStyleBackColor = true;
            this.testConnectionButton.Click += new System.EventHandler(this.testConnectionButton_Click);
            // 
            // SharePointOLSettingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.userNameText);
            this.Controls.Add(this.testConnectionButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.addressText);
            this.Controls.Add(this.overwriteCheck);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.passwordText);
            this.Name = "SharePointOLSettingControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

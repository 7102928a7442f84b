// Example host: puts the settings panel on a form, hands it an action and prints each change.
// Usage: mono SharePointOnlineExample.exe [TARGET_ADDRESS]
using System;
using System.Windows.Forms;
using Mivolix.Action.SharePointOnline;
using SharePointOLActionUI2;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        SharePointOnlineActionImpl action = new SharePointOnlineActionImpl();
        if (args.Length > 0)
        {
            action.TargetUri = new Uri(args[0]);
        }
        SharePointOLSettingControl panel = new SharePointOLSettingControl();
        panel.Action = action;
        panel.SettingsValueChanged += (sender, e) => Console.WriteLine("TargetUri={0} UserName={1} OverwriteFile={2}", panel.Action.TargetUri, panel.Action.UserName, panel.Action.OverwriteFile);
        Form form = new Form { Text = "SharePoint Online settings", ClientSize = panel.Size };
        form.Controls.Add(panel);
        Application.Run(form);
    }
}

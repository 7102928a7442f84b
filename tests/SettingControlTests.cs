/*
 * Drives the settings panel through its child controls, found by name, and checks what reaches its
 * action, how many SettingsValueChanged events fire and what the Test connection button reports.
 * The connection test runs the stub server on a free loopback port in a background thread, over a
 * temporary site folder that holds only "Shared Documents". ClickTestConnection closes the modal
 * message box from a timer so that each click returns.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mivolix.Action.SharePointOnline;
using SharePointOLActionUI2;
using SharePointOnlineStub;
using Xunit;

public class SettingControlTests
{
    [Fact]
    public void PanelOpensWithItsControlsLaidOut()
    {
        SharePointOLSettingControl panel = new SharePointOLSettingControl();
        foreach (string name in new[] { "label2", "label3", "label4", "overwriteCheck", "testConnectionButton" })
        {
            Assert.NotEqual(string.Empty, panel.Controls[name].Text);
        }
        Assert.True(((TextBox)panel.Controls["passwordText"]).UseSystemPasswordChar);
        foreach (Control one in panel.Controls)
        {
            Assert.True(panel.ClientRectangle.Contains(one.Bounds), one.Name + " lies outside the panel");
            foreach (Control other in panel.Controls)
            {
                // Each pair is compared twice, and a control is skipped against itself because its
                // bounds always intersect their own.
                Assert.True(one == other || !one.Bounds.IntersectsWith(other.Bounds), one.Name + " overlaps " + other.Name);
            }
        }
    }

    [Fact]
    public void EditsWriteIntoActionAndRaiseSettingsValueChanged()
    {
        SharePointOLSettingControl panel = new SharePointOLSettingControl();
        int changes = 0;
        panel.SettingsValueChanged += (sender, e) => changes++;
        panel.Controls["addressText"].Text = "http://localhost/Shared%20Documents/";
        panel.Controls["userNameText"].Text = "alice";
        panel.Controls["passwordText"].Text = "secret";
        ((CheckBox)panel.Controls["overwriteCheck"]).Checked = true;
        Assert.Equal(new Uri("http://localhost/Shared%20Documents/"), panel.Action.TargetUri);
        Assert.Equal("alice", panel.Action.UserName);
        Assert.Equal("secret", panel.Action.Password);
        Assert.True(panel.Action.OverwriteFile);
        // One event per edit: three text changes and one check change make four.
        Assert.Equal(4, changes);

        // "docs/" is not an absolute address, so the test expects TargetUri to become null while
        // the event still fires, making five.
        panel.Controls["addressText"].Text = "docs/";
        Assert.Null(panel.Action.TargetUri);
        Assert.Equal(5, changes);
    }

    [Fact]
    public void SettingActionShowsItsValues()
    {
        SharePointOLSettingControl panel = new SharePointOLSettingControl();
        SharePointOnlineActionImpl action = new SharePointOnlineActionImpl { TargetUri = new Uri("http://localhost:8080/Shared%20Documents/"), UserName = "bob", Password = "pw", OverwriteFile = true };
        panel.Action = action;
        Assert.Same(action, panel.Action);
        Assert.Equal(action.TargetUri.ToString(), panel.Controls["addressText"].Text);
        Assert.Equal("bob", panel.Controls["userNameText"].Text);
        Assert.Equal("pw", panel.Controls["passwordText"].Text);
        Assert.True(((CheckBox)panel.Controls["overwriteCheck"]).Checked);
    }

    [Fact]
    public void TestConnectionShowsWhetherTheServerTakesTheTypedSettings()
    {
        string site = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // The address below escapes the space as %20, and the stub unescapes the path before
        // looking for this folder.
        Directory.CreateDirectory(Path.Combine(site, "Shared Documents"));
        // Binding to port 0 lets the system choose a free port. Stopping the probe frees that port
        // for the HttpListener.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = Program.Listen(port);
        // Serve blocks in GetContext. A background thread keeps that loop from holding the test
        // process open.
        new Thread(() => Program.Serve(listener, site, "alice", "secret")) { IsBackground = true }.Start();

        using (Form form = new Form())
        {
            SharePointOLSettingControl panel = new SharePointOLSettingControl();
            form.Controls.Add(panel);
            form.Show();
            panel.Controls["addressText"].Text = "http://localhost:" + port + "/Shared%20Documents/";
            panel.Controls["userNameText"].Text = "alice";
            panel.Controls["passwordText"].Text = "secret";
            Assert.Equal("Connected to SharePoint Online.", ClickTestConnection(panel));
            // The stub compares the whole Basic header, so a wrong password gets 401 again and
            // TestConnection returns false.
            panel.Controls["passwordText"].Text = "wrong";
            Assert.StartsWith("Could not connect", ClickTestConnection(panel));
            panel.Controls["passwordText"].Text = "secret";
            panel.Controls["addressText"].Text = "http://localhost:" + port + "/Missing/";
            // The credentials match here, but the stub has no "Missing" folder and answers 404.
            Assert.StartsWith("Could not connect", ClickTestConnection(panel));
            panel.Controls["addressText"].Text = string.Empty;
            Assert.StartsWith("Could not connect", ClickTestConnection(panel));
        }
    }

    /// <summary>
    /// Clicks Test connection, closes the message box it shows and returns the box's message.
    /// </summary>
    static string ClickTestConnection(SharePointOLSettingControl panel)
    {
        string message = null;
        // PerformClick does not return while the message box is open, so the timer is started
        // first. It ticks inside the box's modal loop.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form box in Application.OpenForms)
            {
                if (box.Text == "Test connection")
                {
                    // Stopped before closing so a later tick does not search again.
                    timer.Stop();
                    // The text is read from the box's non-public msgbox_text field by reflection,
                    // because the box is a Form and exposes only its title.
                    message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                    break;
                }
            }
        };
        timer.Start();
        ((Button)panel.Controls["testConnectionButton"]).PerformClick();
        timer.Dispose();
        return message;
    }
}

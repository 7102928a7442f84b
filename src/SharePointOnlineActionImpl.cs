using System;
using System.Net;

namespace Mivolix.Action.SharePointOnline
{
    /// <summary>
    /// The action that sends files to a SharePoint Online folder: the settings the panel edits.
    /// </summary>
    public class SharePointOnlineActionImpl
    {
        /// <summary>
        /// Gets or sets the address of the target folder.
        /// </summary>
        public Uri TargetUri { get; set; }

        /// <summary>
        /// Gets or sets the user name to sign in with.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password to sign in with.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets whether a file of the same name in the folder is replaced.
        /// </summary>
        public bool OverwriteFile { get; set; }

        /// <summary>
        /// Asks the server for the target folder with the user name and password.
        /// </summary>
        /// <returns>True when the server answers that the folder is there; false when it refuses
        /// the login, has no such folder or cannot be reached.</returns>
        public bool TestConnection()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(TargetUri);
            request.Credentials = new NetworkCredential(UserName, Password);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}

using System.Resources;

namespace SharePointOnlineActionUI2.Properties
{
    /// <summary>
    /// Strongly typed access to the messages in Resources.resx.
    /// </summary>
    internal static class Resources
    {
        static readonly ResourceManager resourceManager = new ResourceManager("SharePointOnlineActionUI2.Properties.Resources", typeof(Resources).Assembly);

        internal static string Message_ConnectionTest_Success
        {
            get { return resourceManager.GetString("Message_ConnectionTest_Success"); }
        }

        internal static string Message_ConnectionTest_Fail
        {
            get { return resourceManager.GetString("Message_ConnectionTest_Fail"); }
        }

        internal static string Message_ConnectionTest_Title
        {
            get { return resourceManager.GetString("Message_ConnectionTest_Title"); }
        }
    }
}

using Tortadex.Common.Diagnostics;
using Tortadex.Common.Help;
using Tortadex.Common.Resources;
using System;
using System.IO;
using System.Windows.Forms;

namespace Tortadex.PrinterExtension.Help
{
    public class HelpSystemImplPE : HelpSystemImplBase
    {
        public HelpSystemImplPE()
        {
            Log.Msg(LogLevel.Info, "HelpSystemImplPE created.");
        }

        /// <summary>
        /// Launches a specific topic in the help system.
        /// </summary>
        /// <param name="id">The id of the topic.  Defalt is id = -1 which means "Help Contents".</param>
        public override bool LaunchHelpTopic(long id = -1)
        {
            Log.Enter("topic id = {0}.", id);
            try
            {
                // Help system is not a link.  It has several resources in it.
                string helpPath = ResourceSystem.GetFilePath("Help.chm", UriKind.Absolute);
                if (!File.Exists(helpPath))
                {
                    Log.Msg(LogLevel.Warning, "Help CHM not found.  Unable to launch help.");
                    return false;
                }

                string helpId = id == -1 ? "" : id.ToString();
                System.Windows.Forms.Help.ShowHelp(null, helpPath, HelpNavigator.TopicId, helpId);
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Warning, ex, "Help System failed to launch external help.");
            }
            finally
            {
                Log.Exit();
            }
            return false;
        }
    }
}

/*
 * Lets only one copy of the application run at a time by holding a named mutex for the whole life
 * of Main. The first copy sets up logging, records its assembly version, and runs the splash
 * form's message loop. If an exception escapes that loop, it is logged and shown to the user, the
 * device container is closed, and the application exits. A later copy shows an "already running"
 * message and returns.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using IAQUI;

using log4net;
using log4net.Config;
using System.Reflection;

namespace IAQ
{
    static class Program
    {
        static readonly ILog log = LogManager.GetLogger(typeof(Program));
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool createasnew;
            // The Global prefix puts the mutex name in the machine-wide namespace, so a copy
            // started in another session is refused too.
            const string mutex_signature_name = "Global\\GARVOTORCorvusPcApplication251060";

            // Asks to own the mutex at creation, and createasnew reports whether this call created
            // it; the using disposes the handle when Main returns.
            using (Mutex m = new Mutex(true, mutex_signature_name, out createasnew))
            {
                if (createasnew)
                {
                    // Only the first copy configures logging, before the version line is written.
                    XmlConfigurator.Configure();

                    log.Info("Starting " + Assembly.GetExecutingAssembly().GetName().Version.ToString());

                    try
                    {
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);

                        // Blocks until the splash form's message loop ends.
                        Application.Run(new SplashScreen());
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                        CubMessageBox.Show("CorvusPC has encountered an un-recoverable error" + Environment.NewLine + ex.Message + Environment.NewLine + "Please report to Example Instruments Ltd" + Environment.NewLine + "Please attach a copy of IAQDebug.txt to your report", "CorvusPC", MessageBoxButtons.OK);
                        try
                        {
                            // Make sure the IAQs are closed
                            IAQDevice.IAQContainer.Instance.Close();
                        }
                        catch (Exception ex2)
                        {
                            // Logs only the message, so a failure while closing is recorded
                            // without hiding the first error.
                            log.Error("Exception closing IAQs: "+ex2.Message);
                        }
                        Application.Exit();
                    }
                }
                else
                {
                    // A later copy just informs the user and returns without configuring logging.
                    CubMessageBox.Show(global::Language.Language.Already_running, "Corvus PC", MessageBoxButtons.OK); 
                }
            }
        }
    }
}

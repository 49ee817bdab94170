using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Datasource;
using MyMicroBalance.UserInterface.Main;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the tests share: the repository root, and reaching a window's fields and handlers as the program's own
    /// events reach them.
    /// </summary>
    static class Ui
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public;

        public static T get<T>(object owner, string field)
        {
            Type type = owner.GetType();
            while (type.GetField(field, Members) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(field, Members).GetValue(owner);
        }

        public static void call(object owner, string method, params object[] arguments)
        {
            MethodInfo info = null;
            for (Type type = owner.GetType(); info == null; type = type.BaseType)
            {
                info = type.GetMethod(method, Members);
            }
            info.Invoke(owner, arguments);
        }

        public static void click(object owner, string handler)
        {
            call(owner, handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// A new data file with the password, loaded into a new model, with the account (its current one, unless null)
        /// and the account's categories; not saved.
        /// </summary>
        public static Datamodel newDataFile(string file, string password, string account, params string[] categories)
        {
            Assert.True(new XmlFilemanager().createDatasource(file, password, null));
            Datamodel dm = new Datamodel();
            Assert.True(dm.loadDatasource(file, password, null, null));
            if (account != null)
            {
                Assert.True(dm.addOrUpdateAccount(new Account(account, dm), true, true));
                foreach (string category in categories)
                {
                    Assert.True(dm.CurrentAccount.addCategory(category, ""));
                }
            }
            return dm;
        }

        /// <summary>
        /// Runs the action while a timer closes the modal windows (message boxes) it opens; returns their captions.
        /// </summary>
        public static List<string> closeModalsWhile(Action action)
        {
            List<string> closed = new List<string>();
            Timer close = new Timer { Interval = 300 };
            close.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) if (f.Modal) { closed.Add(f.Text); f.Close(); } };
            close.Start();
            action();
            close.Stop();
            return closed;
        }

        /// <summary>
        /// Copies the files below the folder source into the folder target, all but those named skip.
        /// </summary>
        public static void copyFolder(string source, string target, string skip = null)
        {
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = target + Path.GetFullPath(file).Substring(Path.GetFullPath(source).Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                if (Path.GetFileName(file) != skip)
                {
                    File.Copy(file, copy);
                }
            }
        }

        /// <summary>
        /// SOLVARA.Update.exe in the folder program at version 1, reading the copy of stubs/UpdateServer in the folder server.
        /// </summary>
        public static void installUpdater(string program, string server)
        {
            copyFolder(Path.Combine(Root, "stubs/UpdateServer"), server);
            Directory.CreateDirectory(program);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SOLVARA.Update.exe"), Path.Combine(program, "SOLVARA.Update.exe"));
            File.WriteAllText(Path.Combine(program, "SOLVARA.Update.exe.config"), "<configuration><appSettings><add key=\"installedVersion\" value=\"1\" />"
                + "<add key=\"updateInfoPath\" value=\"" + Path.Combine(server, "UpdateInfo.xml") + "\" /></appSettings></configuration>");
        }

        public static Datamodel model(Form1 main)
        {
            return get<Datamodel>(main, "datamodel");
        }
    }
}

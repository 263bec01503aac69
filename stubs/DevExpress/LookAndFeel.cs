// Stand-in for the DevExpress WinForms suite (LookAndFeel, Skins, UserSkins: skins are accepted and change nothing), written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace DevExpress.LookAndFeel
{
    /// <summary>Look-and-feel settings; the skin name is kept, drawing is unchanged.</summary>
    public class UserLookAndFeel
    {
        public UserLookAndFeel(object owner) { Owner = owner; }
        public object Owner { get; private set; }
        internal event EventHandler StyleChanged;
        string skinName = "DevExpress Style";
        public string SkinName
        {
            get { return skinName; }
            set { if (skinName == value) return; skinName = value; if (StyleChanged != null) StyleChanged(this, EventArgs.Empty); }
        }
    }

    /// <summary>Component holding the application-wide look and feel.</summary>
    public class DefaultLookAndFeel : Component
    {
        static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel(null);
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { if (container != null) container.Add(this); }
        public UserLookAndFeel LookAndFeel { get { return defaultLookAndFeel; } }
    }
}

namespace DevExpress.Skins
{
    /// <summary>Keeps the assemblies registered as skin containers.</summary>
    public class SkinManager
    {
        static readonly SkinManager defaultManager = new SkinManager();
        readonly List<Assembly> assemblies = new List<Assembly>();
        public static SkinManager Default { get { return defaultManager; } }
        public void RegisterAssembly(Assembly assembly) { if (assembly != null && !assemblies.Contains(assembly)) assemblies.Add(assembly); }
    }
}

namespace DevExpress.UserSkins
{
    /// <summary>The suite's extra skins; registering them changes nothing here.</summary>
    public static class BonusSkins
    {
        public static void Register() { }
    }
}

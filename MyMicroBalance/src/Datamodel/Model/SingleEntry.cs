/*
 * Ausgang and Eingang are two subclasses of Eintrag that add no fields or behaviour of their own.
 * Each of their five constructors passes its arguments unchanged to the Eintrag constructor with
 * the same signature. An instance of one differs from the other only in its runtime type.
 */
using MyMicroBalance.Datamodel.Model;
using System;

namespace MyMicroBalance.Datamodel.Model
{
    /// <summary>
    /// A new Eintrag constructor can be reached through Ausgang only after a matching overload is
    /// added here.
    /// </summary>
    public class Ausgang : Eintrag
    {
        public Ausgang() : base()
        {
        }

        public Ausgang(string n, double b, int t, string h, string m, int j) : base(n, b, t, h, m, j)
        {
        }

        public Ausgang(string n, string g, double b, int t, string h, string m, int j) : base(n, g, b, t, h, m, j)
        {
        }

        public Ausgang(string n, double b, string h, DateTime d) : base(n, b, h, d)
        {
        }

        public Ausgang(string i, string n, string g, double b, string h, DateTime d) : base(i, n, g, b, h, d)
        {
        }
    }

    /// <summary>
    /// Has the same five forwarding constructors as Ausgang, so any change to the Eintrag
    /// constructors must be made in both classes.
    /// </summary>
    public class Eingang : Eintrag
    {
        public Eingang() : base()
        {
        }

        public Eingang(string n, double b, int t, string h, string m, int j) : base(n, b, t, h, m, j)
        {
        }

        public Eingang(string n, string g, double b, int t, string h, string m, int j) : base(n, g, b, t, h, m, j)
        {
        }

        public Eingang(string n, double b, string h, DateTime d) : base(n, b, h, d)
        {
        }

        public Eingang(string i, string n, string g, double b, string h, DateTime d) : base(i, n, g, b, h, d)
        {
        }
    }
}

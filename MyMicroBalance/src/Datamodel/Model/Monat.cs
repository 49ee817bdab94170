/*
 * Holds one month's incoming and outgoing entries in two untyped lists, each kept in descending
 * order of day of month. The four insert methods share one scheme: the Eingang pair writes to
 * listeEingang and the Ausgang pair writes to listeAusgang. Each builds a new object from its
 * arguments and splices it in where its day fits. Only the day part of the given date is compared,
 * so month and year play no part in the ordering. The lists are public, and the placement logic
 * relies on them staying in that order.
 */
using System;
using System.Collections;

namespace MyMicroBalance.Datamodel.Model
{
    public class Monat
    {
        /// <summary>
        /// Elements are Eingang objects, latest day first. Every read casts back to Eingang, so any
        /// other type stored here makes the insert methods throw InvalidCastException.
        /// </summary>
        public ArrayList listeEingang;
        /// <summary>
        /// Same as listeEingang, but holding Ausgang objects and cast back to Ausgang on every
        /// read.
        /// </summary>
        public ArrayList listeAusgang;

        public string name = "";

        /// <summary>
        /// Both lists start empty, so the first insert into either takes the Count == 0 branch.
        /// </summary>
        public Monat(string n)
        {
            this.name = n;
            listeEingang = new ArrayList();
            listeAusgang = new ArrayList();
        }

        ////////////////////////////////////////////////////////////////////////
        // einfügen nach tagen
        public void neuerEingang(string n, double b, string h, DateTime d)
        {
            Eingang be = new Eingang(n, b, h, d);
            // The ordering key is only the day of month of d, from 1 to 31. Example: with days
            // [20, 15, 15, 3], a new day 15 passes index 0 and index 1 because the following day
            // is not smaller. It is inserted at index 3, after the last existing 15, giving [20,
            // 15, 15, 15, 3], so equal days keep their insertion order.
            int dt = d.Day;

            // An empty list has no neighbour to compare with, so the entry is simply appended.
            if (listeEingang.Count == 0)
            {
                listeEingang.Add(new Eingang(n, b, h, d));
                return;
            }
            else
            {
                Eingang bee = (Eingang)listeEingang[0];
                // A day later than the first element belongs at the front. For example, 25 goes
                // before [20, 15]. This case is handled here because the loop below only inserts
                // after an index.
                if (dt > bee.tag)
                {
                    listeEingang.Insert(0, (Object)new Eingang(n, b, h, d));
                    return;
                }
                else
                {
                    // Here dt is at most the first day, and each step keeps dt no greater than the
                    // current day. On a list in descending day order, the walk therefore ends with
                    // an insert, at the latest after the last element.
                    for (int i = 0; i < listeEingang.Count; i++)
                    {
                        bee = (Eingang)listeEingang[i];
                        if (listeEingang.Count > i + 1 && dt <= bee.tag)
                        {
                            Eingang ntbee = (Eingang)listeEingang[i + 1];
                            // Inserts between a day at least dt and a strictly smaller one, so the
                            // new entry follows every existing entry with the same day.
                            if (dt > ntbee.tag)
                            {
                                listeEingang.Insert(i + 1, (Object)new Eingang(n, b, h, d));
                                return;
                            }
                        }
                        else if (listeEingang.Count == (i + 1) && dt <= bee.tag)
                        {
                            // Reached at the last element when no smaller day followed. The new
                            // day is the smallest or ties the last, so it is appended at the end.
                            listeEingang.Insert(i + 1, (Object)new Eingang(n, b, h, d));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same placement as neuerEingang, applied to listeAusgang: descending by day of month,
        /// with a new entry placed after existing ones of the same day.
        /// </summary>
        public void neuerAusgang(string n, double b, string h, DateTime d)
        {
            Ausgang be = new Ausgang(n, b, h, d);
            int dt = d.Day;

            if (listeAusgang.Count == 0)
            {
                listeAusgang.Add(new Ausgang(n, b, h, d));
                return;
            }
            else
            {
                Ausgang bee = (Ausgang)listeAusgang[0];
                if (dt > bee.tag)
                {
                    listeAusgang.Insert(0, (Object)new Ausgang(n, b, h, d));
                    return;
                }
                else
                {
                    for (int i = 0; i < listeAusgang.Count; i++)
                    {
                        bee = (Ausgang)listeAusgang[i];
                        if (listeAusgang.Count > (i + 1) && dt <= bee.tag)
                        {
                            Ausgang ntbee = (Ausgang)listeAusgang[i + 1];
                            if (dt > ntbee.tag)
                            {
                                listeAusgang.Insert(i + 1, (Object)new Ausgang(n, b, h, d));
                                return;
                            }
                        }
                        else if (listeAusgang.Count == (i + 1) && dt <= bee.tag)
                        {
                            listeAusgang.Insert(i + 1, (Object)new Ausgang(n, b, h, d));
                            return;
                        }
                    }
                }
            }
        }
        ////////////////////////////////////////////////////////////////////////
        // einfügen nach tagen
        public void neuerEingang(string id, string n, string g, double b, string h, DateTime d)
        {
            // Same insertion as the four-argument neuerEingang. The id and g arguments are only
            // passed on to the Eingang constructor and do not affect the position.
            Eingang be = new Eingang(id, n, g, b, h, d);
            int dt = d.Day;

            if (listeEingang.Count == 0)
            {
                listeEingang.Add(new Eingang(id, n, g, b, h, d));
                return;
            }
            else
            {
                Eingang bee = (Eingang)listeEingang[0];
                if (dt > bee.tag)
                {
                    listeEingang.Insert(0, (Object)new Eingang(id, n, g, b, h, d));
                    return;
                }
                else
                {
                    for (int i = 0; i < listeEingang.Count; i++)
                    {
                        bee = (Eingang)listeEingang[i];
                        if (listeEingang.Count > i + 1 && dt <= bee.tag)
                        {
                            Eingang ntbee = (Eingang)listeEingang[i + 1];
                            if (dt > ntbee.tag)
                            {
                                listeEingang.Insert(i + 1, (Object)new Eingang(id, n, g, b, h, d));
                                return;
                            }
                        }
                        else if (listeEingang.Count == (i + 1) && dt <= bee.tag)
                        {
                            listeEingang.Insert(i + 1, (Object)new Eingang(id, n, g, b, h, d));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ausgang counterpart of the six-argument neuerEingang, using the same day-descending
        /// placement in listeAusgang.
        /// </summary>
        public void neuerAusgang(string id, string n, string g, double b, string h, DateTime d)
        {
            Ausgang be = new Ausgang(id, n, g, b, h, d);
            int dt = d.Day;

            if (listeAusgang.Count == 0)
            {
                listeAusgang.Add(new Ausgang(id, n, g, b, h, d));
                return;
            }
            else
            {
                Ausgang bee = (Ausgang)listeAusgang[0];
                if (dt > bee.tag)
                {
                    listeAusgang.Insert(0, (Object)new Ausgang(id, n, g, b, h, d));
                    return;
                }
                else
                {
                    for (int i = 0; i < listeAusgang.Count; i++)
                    {
                        bee = (Ausgang)listeAusgang[i];
                        if (listeAusgang.Count > (i + 1) && dt <= bee.tag)
                        {
                            Ausgang ntbee = (Ausgang)listeAusgang[i + 1];
                            if (dt > ntbee.tag)
                            {
                                listeAusgang.Insert(i + 1, (Object)new Ausgang(id, n, g, b, h, d));
                                return;
                            }
                        }
                        else if (listeAusgang.Count == (i + 1) && dt <= bee.tag)
                        {
                            listeAusgang.Insert(i + 1, (Object)new Ausgang(id, n, g, b, h, d));
                            return;
                        }
                    }
                }
            }
        }
    }
}

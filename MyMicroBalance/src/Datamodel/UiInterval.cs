/*
 * UiInterval pairs an Interval with an optional language code for display. ToString returns the
 * word that Dictionary.getWord gives for the interval's name, using the default lookup when the
 * language is empty.
 */
using SOLVARA.Languages;

namespace MyMicroBalance.Datamodel 
{
    public struct UiInterval
    {
        public Interval interval;
        private string lang;

        public UiInterval(Interval interval)
        {
            this.interval = interval;
            this.lang = string.Empty;
        }

        public UiInterval(Interval interval, string lang)
        {
            this.interval = interval;
            this.lang = lang;
        }

        public override string ToString()
        {
            string text = string.Empty;
            // The parameterless struct value leaves lang null, so calling Equals on it here
            // throws.
            if (lang.Equals(string.Empty))
            {
                text = Dictionary.getWord(this.interval.ToString());
            }
            else
            {
                text = Dictionary.getWord(this.interval.ToString(), this.lang);
            }
            return text;
        }
    }
}

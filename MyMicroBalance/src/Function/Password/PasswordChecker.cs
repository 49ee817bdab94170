/*
 * Rates a password by counting how many of four independent checks it passes (length, letters,
 * digits, special characters), giving a score from 0 to 4. The constructor does all the work at
 * once: it writes a localized rating to one label and a matching background colour to the other,
 * and keeps no state. Each character check scans the whole string and passes on the first match it
 * finds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.Password
{
    public class PasswordChecker
    {
        public PasswordChecker(String pass, Label textLabel, Label colorLabel)
        {
            bool[] tmp = new bool[4];

            tmp[0] = checkLength(pass);
            tmp[1] = checkLiteral(pass);
            tmp[2] = checkNumbers(pass);
            tmp[3] = checkSpecial(pass);

            int qual = 0;
            for (int i = 0; i < tmp.Length; i++)
            {
                if (tmp[i] == true)
                {
                    //Cryptoquality +1
                    qual++;
                }
            }
            // A score of 4 shows green and 0 shows red; for example, a password passing only two
            // checks shows the "noteasytohack" text on yellow.
            switch (qual)
            {
                case 4: textLabel.Text = Dictionary.getWord("verysave"); colorLabel.BackColor = Color.Green; break;
                case 3: textLabel.Text = Dictionary.getWord("goodpass"); colorLabel.BackColor = Color.DarkGreen; break;
                case 2: textLabel.Text = Dictionary.getWord("noteasytohack"); colorLabel.BackColor = Color.Yellow; break;
                case 1: textLabel.Text = Dictionary.getWord("easytohack"); colorLabel.BackColor = Color.DarkOrange; break;
                default: textLabel.Text = Dictionary.getWord("nopass"); colorLabel.BackColor = Color.Red; break;
            }
        }

        private bool checkLength(String pass)
        {
            bool passed = false;
            // The length must be strictly greater than 6, so a 7-character password passes and a
            // 6-character one fails.
            if (pass.Length > 6)
            {
                passed = true;
            }
            return passed;
        }

        private bool checkLiteral(String pass)
        {
            bool passed = false;
            char[] ca = pass.ToCharArray();
            foreach (Char c in ca)
            {
                // Passes when any character's code falls in either of the two listed ranges.
                if ((c >= 97 && c <= 122) || (c >= 65 && c <= 90))
                {
                    passed = true;
                }
            }
            return passed;
        }

        private bool checkNumbers(String pass)
        {
            bool passed = false;
            char[] ca = pass.ToCharArray();
            foreach (Char c in ca)
            {
                if (c >= 48 && c <= 57)
                {
                    passed = true;
                }
            }
            return passed;
        }

        private bool checkSpecial(String pass)
        {
            bool passed = false;
            char[] ca = pass.ToCharArray();
            foreach (Char c in ca)
            {
                // Passes when any character matches one of the six listed codes; other characters
                // do not count.
                if (c == 33 || c == 34 || c == 167 || c == 36 || c == 37 || c == 38)
                {
                    passed = true;
                }
            }
            return passed;
        }

    }
}

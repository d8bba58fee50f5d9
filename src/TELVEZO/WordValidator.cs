/*
 * Base validation for account text, reached through SingletonInstance. Its virtual checks accept
 * every username, email and single password with an empty message, and FilterBadWords returns its
 * input unchanged. The only real rule is that two passwords must match before the single-password
 * check runs.
 */
using UnityEngine;

namespace TELVEZO
{
    public class WordValidator : SingletonInstance<WordValidator>
    {
        public virtual bool ValidateUsername(string username, out string invalidMsg)
        {
            invalidMsg = string.Empty;
            return true;
        }

        public virtual bool ValidateEmail(string email, out string invalidMsg)
        {
            invalidMsg = string.Empty;
            return true;
        }

        public virtual bool ValidatePassword(string pass1, out string invalidMsg)
        {
            invalidMsg = string.Empty;
            return true;
        }

        public virtual bool ValidatePassword(string pass1, string pass2, out string invalidMsg)
        {
            invalidMsg = string.Empty;
            // The comparison is ordinal and case-sensitive, and a mismatch returns before the
            // single check.
            if (pass1 != pass2)
            {
                invalidMsg = "Passwords must match";
                return false;
            }
            // This virtual call runs any override, so a subclass's stricter rules apply here too,
            // and its message replaces the empty one.
            if (!ValidatePassword(pass1, out invalidMsg))
            {
                return false;
            }
            return true;
        }
        
        public virtual string FilterBadWords(string original, bool remove = false)
        {
            return original;
        }
    }
}

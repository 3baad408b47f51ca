/*
 * Parses command-line arguments against registered option rules and collects each option's values
 * in an ordered map. Callers register rules with AddRule and then call Parse. Parse walks the
 * arguments once, tracking the open option and how many values it has taken, and returns a Result
 * for success or the first problem found. Values not claimed by any option, or spilling past an
 * option's maximum, are stored under the empty-string key and read back through GetValues. The
 * indexer, GetOptionValue(s) and Options then read the collected map, copying its lists into fresh
 * arrays.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace BraraTia.WaveConverterCtr
{
    public class CommandLineParser
    {
        /// <summary>
        /// Outcome of Parse: Kind says whether parsing finished or why it stopped, and Option holds
        /// the argument involved, or null when Kind is Done.
        /// </summary>
        public class Result
        {
            public enum Kinds
            {
                Done                        = 0,
                InvalidOption               = 1,
                TooMuchOptionParameters     = 2,
                TooLittleOptionParameters   = 3,
            }

            private Kinds   mKind;
            private string  mOption;
            
            public Result(Kinds kind, string option)
            {
                mKind   = kind;
                mOption = option;
            }

            public Kinds Kind
            {
                get { return mKind; }
            }

            public string Option
            {
                get { return mOption; }
            }
        }

        /// <summary>
        /// Value-count limits for one registered option; Parse consults it both when a value
        /// arrives and when the option is closed.
        /// </summary>
        private class Rule
        {
            private string  mKey;
            private int     mMinCount;
            private int     mMaxCount = int.MaxValue;
            /// <summary>
            /// Set only by the two-argument constructor; when true the maximum is never enforced.
            /// </summary>
            private bool    mEndless;

            public Rule(string key, int minCount, int maxCount)
            {
                mKey        = key;
                mMinCount   = minCount;
                mMaxCount   = maxCount;
            }

            public Rule(string key, int minCount) : this(key, minCount, int.MaxValue)
            {
                mEndless = true;
            }

            /// <summary>
            /// A flag rule with maximum 0, so it takes none of the values that follow it.
            /// </summary>
            public Rule(string key) : this(key, 0, 0)
            {
            }

            private Rule()
            {
            }

            public string Key
            {
                get { return mKey; }
            }

            public int RequireArgumentCount
            {
                get
                {
                    if (mMaxCount == 0)
                        return 0;

                    // Inclusive span of allowed counts: min 1 and max 3 give 3 - 1 + 1 = 3.
                    return mMaxCount - mMinCount + 1;
                }
            }

            public bool IsValidTooMuch(int count)
            {
                if (mEndless)
                    return true;

                // Called with the count before the new value is stored, so a maximum of 2 accepts
                // values at counts 0 and 1 and refuses the third.
                if (count < mMaxCount)
                    return true;

                return false;
            }

            public bool IsValidTooLittle(int count)
            {
                // Checked when the option is closed, by a following option or by the end of the
                // arguments.
                if (count < mMinCount)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Removes at most one leading and one trailing single or double quote; the lazy group
        /// leaves the trailing quote to the optional match, so "a b" becomes a b and 'x' becomes x,
        /// unquoted text is unchanged, and the two quotes need not match.
        /// </summary>
        private static Regex mCleanRegex = new Regex("^['\"]?(.*?)['\"]?$", RegexOptions.Compiled);
        
        /// <summary>
        /// Maps each option key, plus the empty key for loose values, to its StringList in
        /// insertion order, which is the order Options reports.
        /// </summary>
        private System.Collections.Specialized.OrderedDictionary    mOptions = new System.Collections.Specialized.OrderedDictionary();
        /// <summary>
        /// Keyed by the exact argument text, so an option is recognised only when it matches a
        /// registered key exactly.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Rule> mRules   = new System.Collections.Generic.Dictionary<string, Rule>();

        private bool mLastArgumentIsNoOption;
        
        /// <summary>
        /// Creates the list on first use so each key appears in mOptions only once.
        /// </summary>
        private void AddValueInner(string key, string value)
        {
            StringList values;
            if ((values = GetValueList(key)) == null)
            {
                values = new StringList();
                mOptions.Add(key, values);
            }
            
            values.Add(value);
        }

        /// <summary>
        /// A repeated option keeps its earlier values but is removed and re-added, moving it to the
        /// end of the ordered map, so Options lists options by their latest occurrence.
        /// </summary>
        private void AddOption(string key)
        {
            if (!ContainsOption(key))
            {
                var values = new StringList();
                mOptions.Add(key, values);
                return;
            }

            var option = mOptions[key] as StringList;
            mOptions.Remove(key);
            mOptions.Add(key, option);
        }

        private StringList GetValueList(string key)
        {
            // OrderedDictionary's indexer returns null for a missing key, so callers get null here
            // rather than an exception.
            return mOptions[key] as StringList;
        }

        /// <summary>
        /// Returns all values which have no option
        /// </summary>
        /// <returns></returns>
        public string[] GetValues()
        {
            // Parse stores values that belong to no option under the empty key.
            return this[string.Empty];
        }

        /// <summary>
        /// Returns the first option value.
        /// If the key has no values an empty string will be returned.
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>option value</returns>
        public string GetOptionValue(string key)
        {
            var values = this[key];
            // An option given without values and an absent option both yield an empty string here;
            // ContainsOption tells them apart.
            if (values.Length > 0)
                return values[0];
            return string.Empty;
        }

        public string[] GetOptionValues(string key)
        {
            return this[key];
        }

        /// <summary>
        /// Adds a new parse rule.
        /// A rule for the same key must not exist yet.
        /// </summary>
        /// <param name="key">option</param>
        /// <param name="minCount">min number of values should be added - returns an error in result if invalid</param>
        /// <param name="maxCount">max number of values should be added - further values count as values without option</param>
        public void AddRule(string key, int minCount, int maxCount)
        {
            // Dictionary.Add throws ArgumentException if the key already has a rule.
            mRules.Add(key, new Rule(key, minCount, maxCount));
        }

        /// <summary>
        /// Adds a new parse rule.
        /// A rule for the same key must not exist yet.
        /// </summary>
        /// <param name="key">option</param>
        /// <param name="minCount">min number of values should be added - returns an error in result if invalid</param>
        public void AddRule(string key, int minCount)
        {
            mRules.Add(key, new Rule(key, minCount));
        }

        /// <summary>
        /// Adds a new parse rule.
        /// A rule for the same key must not exist yet.
        /// </summary>
        /// <param name="key">option</param>
        public void AddRule(string key)
        {
            mRules.Add(key, new Rule(key));
        }

        public string[] this[string key]
        {
            get
            {
                if (!ContainsOption(key))
                    return new string[] { };

                // Copies into a new array, so changes to the returned array do not reach the
                // stored list.
                return (from object i in (StringList)mOptions[key] select (string)i).ToArray();
            }
        }

        public string[] Options
        {
            get { return (from object i in mOptions.Keys select (string)i).ToArray(); }
        }

        /// <summary>
        /// Tells, if option does exist
        /// </summary>
        /// <param name="key">option key</param>
        /// <returns>true if exists</returns>
        public bool ContainsOption(string key)
        {
            // Linear scan over the keys using ordinal string equality.
            foreach (string i in mOptions.Keys)
            {
                if (i == key)
                    return true;
            }

            return false;
        }

        public bool LastArgumentIsNoOption
        {
            get { return mLastArgumentIsNoOption; }
            set { mLastArgumentIsNoOption = value; }
        }

        /// <summary>
        /// Parses the commandline.
        /// Warns about incorrect usage.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public Result Parse(string[] args)
        {
            string              option      = null;
            string              curOption   = null;
            int                 valueCount  = 0;
            string              value       = null;
            
            string[]            buffer      = null;
            int                 i           = 0;
            var                 arguments   = new System.Collections.Generic.List<string>(); 
            
            arguments.AddRange(args);

            while (i < arguments.Count)
            {                        
                var arg = arguments[i];
                
                // The length of buffer picks the branch below: two elements mark an option, one
                // marks a value.
                if (mRules.ContainsKey(arg))
                {
                    if (arg.StartsWith("-"))
                        buffer = new string[] { string.Empty, arg };
                }
                else
                {
                    // Unknown options are rejected
                    if (arg.StartsWith("-"))
                        return new Result(Result.Kinds.InvalidOption, arg);

                    // This should be a value
                    buffer = new string[] { arg };
                }

                switch (buffer.Length)
                {
                    case 1:
                    {
                        // A single value, strip surrounding quotes
                        value = mCleanRegex.Replace(buffer[0], "$1");

                        // curOption is null before any option has appeared and after an option has
                        // filled up, so the value is loose.
                        if (curOption == null)
                        {
                            AddValueInner(string.Empty, value);
                        }
                        else
                        {
                            // option still equals curOption here, because curOption is only ever
                            // set from option or cleared to null.
                            var rule = mRules[option];
                            if (rule.IsValidTooMuch(valueCount))
                            {
                                AddValueInner(curOption, value);
                                ++valueCount;
                            }
                            else
                            {
                                // Too much, add it as no-option
                                AddValueInner(string.Empty, value);
                                // Closing the option sends later values to the loose list too and
                                // skips its final minimum check; with a rule -o of min 1, max 1
                                // and args -o a b, a goes to -o and b is loose.
                                curOption = null;
                            }
                        }
                        break;
                    }
                    case 2:
                    {
                        option = buffer[1];

                        if (!mRules.ContainsKey(option))
                            return new Result(Result.Kinds.InvalidOption, option);

                        // Check if last option is done
                        if (curOption != null)
                        {
                            var lastRule = mRules[curOption];
                            // The previous option must have collected at least its minimum before
                            // a new option opens; the returned Option is the newly met key.
                            if (!lastRule.IsValidTooLittle(valueCount))
                                return new Result(Result.Kinds.TooLittleOptionParameters, option);
                        }

                        curOption   = option;
                        // Each opened option counts its values from zero, even when it was given
                        // before.
                        valueCount  = 0;

                        AddOption(curOption);
                        break;
                    }
                }

                ++i;
            }

            // The last open option gets the same minimum check, since no following option
            // triggered it.
            if (curOption != null)
            {
                var rule = mRules[curOption];
                if (!rule.IsValidTooLittle(valueCount))
                    return new Result(Result.Kinds.TooLittleOptionParameters, option);

                AddOption(curOption);
            }

            return new Result(Result.Kinds.Done, null);
        }
    }

    /// <summary>
    /// List type stored as each option's value list in mOptions; the indexer and GetValueList cast
    /// entries back to it.
    /// </summary>
    class StringList : System.Collections.Generic.List<string>
    {
    }
}

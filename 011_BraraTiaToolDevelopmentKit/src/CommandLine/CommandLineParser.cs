/*
 * Fills the members of a T instance from command-line arguments. SetupInstance wraps the instance
 * in a ClassObject, and ParseObjectInfo checks each member and creates empty collections. Each
 * argument then becomes an OptionInfo, which SetOption maps to a member by long name, short name
 * or the nameless collection, converting it to the member's element type. Parsing stops at the
 * first argument that fails, and a scalar member given twice is rejected. CreateParseObject does
 * the same run on a fresh T and returns null on failure.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Reflection;

namespace BraraTia.ToolDevelopmentKit.CommandLine
{
    public class CommandLineParser<T> where T : class, new()
    {
        #region Struct

        /// <summary>
        /// Splits one raw argument into a name and a value. "--name=value" is a long name and
        /// "-n:value" a short name; text without a leading dash is nameless, with the whole trimmed
        /// text as its value.
        /// </summary>
        private class OptionInfo
        {
            /// <summary>
            /// Either '=' or ':' ends the name, and only the first one found matters, because the
            /// value is everything after it.
            /// </summary>
            private readonly Char[] argumentSeparators = new Char[] { '=', ':' };

            private readonly String argument;
            private readonly String optionName = String.Empty;
            private readonly String optionValue = String.Empty;

            private readonly Boolean isShortName;
            private readonly Boolean isNameless;

            public OptionInfo(String option)
            {
                this.argument = option;
                this.argument = this.argument.Trim();

                if (option.StartsWith("-"))
                {
                    // The two-dash test sits inside the one-dash test because "--x" also starts
                    // with "-".
                    if (option.StartsWith("--"))
                    {
                        this.isShortName = false;
                        this.isNameless = false;

                        this.argument = this.argument.Substring(2);
                    }
                    else
                    {
                        this.isShortName = true;
                        this.isNameless = false;

                        this.argument = this.argument.Substring(1);
                    }
                }
                else
                {
                    this.isShortName = false;
                    this.isNameless = true;
                    this.optionName = String.Empty;
                    // Nameless arguments skip the split, so text such as "a=b" stays whole as the
                    // value.
                    this.optionValue = this.argument;
                    return;
                }

                var splited = this.argument.Split(this.argumentSeparators);

                if (splited.Length >= 1)
                {
                    this.optionName = splited[0];
                }

                if (splited.Length >= 2)
                {
                    // The value is cut from the argument rather than rebuilt from the split parts,
                    // so later separators survive: "--path=C:\tmp" gives name "path" and value
                    // "C:\tmp". With no separator the value stays String.Empty, which Boolean
                    // members read as true.
                    this.optionValue = this.argument.Substring(splited[0].Length + 1);
                }
            }

            public String OptionName
            {
                get { return this.optionName; }
            }

            public String OptionValue
            {
                get { return this.optionValue; }
            }

            public Boolean IsShortName
            {
                get { return this.isShortName; }
            }

            public Boolean IsNameless
            {
                get { return this.isNameless; }
            }
        }

        /// <summary>
        /// Holds the parse state for one target object: which member takes nameless arguments and,
        /// for each member accessor, whether an option has already been applied to it.
        /// </summary>
        private class ParseObjectInfo
        {
            private readonly ClassObject classObject;
            /// <summary>
            /// Set during validation to the member marked CommandLineNameless. If no member has
            /// that mark it stays null, and nameless arguments are then treated as unknown options.
            /// </summary>
            private ValuedMemberObject remainObject;

            /// <summary>
            /// Seeded with false for every member in CheckValidProperties, so IsAlreadySpecified
            /// can index it without a missing-key check.
            /// </summary>
            private readonly Dictionary<IValuedMemberAccessor, Boolean> addedMemberAccessors
                = new Dictionary<IValuedMemberAccessor, Boolean>();

            private readonly Boolean isValid;

            public ParseObjectInfo(ClassObject classObject)
            {
                this.classObject = classObject;
                this.isValid = this.CheckValidProperties(classObject);
            }

            public Boolean IsValid
            {
                get { return this.isValid; }
            }

            /// <summary>
            /// Returns true when the option was applied, or when it matches no member and
            /// ignoreUnknown is true. A scalar member given twice fails. Collection members accept
            /// repeats and convert each element on its own.
            /// </summary>
            public Boolean SetOption(OptionInfo option, Boolean ignoreUnknown)
            {
                Ensure.Operation.True(this.IsValid);

                var valuedObject = this.GetValuedObject(option);

                if (valuedObject == null)
                {
                    return ignoreUnknown;
                }

                if (this.IsAlreadySpecified(valuedObject))
                {
                    return false;
                }

                // Collections are flagged too, although IsAlreadySpecified ignores the flag for
                // them.
                this.addedMemberAccessors[valuedObject.Accessor] = true;

                if (valuedObject.Accessor.IsEnumerable == false)
                {
                    Boolean retValue = this.SetOptionImpl(option, valuedObject, option.OptionValue);
                    return retValue;
                }

                if (valuedObject.Accessor.HasAttribute<CommandLineListSeparatorAttribute>())
                {
                    var separatorAttribute = valuedObject.Accessor.GetAttribute<CommandLineListSeparatorAttribute>();
                    var separator = separatorAttribute.Separator;
                    // Example: with separator ',' the value "a,b,c" adds three elements. The first
                    // piece that fails to convert ends the call with false, and pieces already
                    // added stay in the collection. An empty piece, as in "a,,b", fails for string
                    // and number elements.
                    var splites = option.OptionValue.Split(new Char[] { separator });

                    foreach (var splite in splites)
                    {
                        var retValue = this.SetOptionImpl(option, valuedObject, splite);

                        if (retValue == false)
                        {
                            return false;
                        }
                    }

                    return true;
                }

                // A collection without a separator attribute gets the whole value as one element.
                bool retValue2 = this.SetOptionImpl(option, valuedObject, option.OptionValue);

                return retValue2;
            }

            /// <summary>
            /// Runs once from the constructor. Besides returning validity, it registers every
            /// member in addedMemberAccessors, records the nameless member and fills null
            /// collections. It keeps going after an invalid member so that every member is still
            /// registered.
            /// </summary>
            private Boolean CheckValidProperties(ClassObject classObject)
            {
                var isValid = true;

                foreach (var valuedObject in classObject.InheritedValuedMemberObjects)
                {
                    this.addedMemberAccessors.Add(valuedObject.Accessor, false);

                    if (valuedObject.Accessor.HasAttribute<CommandLineNamelessAttribute>())
                    {
                        // A second nameless member, or one whose type lacks ICollection<String>,
                        // is handled by these Ensure checks instead of by the returned flag.
                        Ensure.Operation.ObjectNull(this.remainObject);
                        Ensure.Operation.True(TypeUtility.HasInterface(valuedObject.Accessor.ValueType, typeof(ICollection<String>)));

                        this.remainObject = valuedObject;
                    }

                    if (Utility.CheckValidMember(valuedObject) == false)
                    {
                        isValid = false;
                    }

                    // Collections must exist before parsing, because SetValue appends to the
                    // current value instead of assigning one.
                    if (valuedObject.Accessor.IsEnumerable && valuedObject.Value == null)
                    {
                        Object value = TypeUtility.CreateInstance(valuedObject.Accessor.ValueType);
                        valuedObject.Accessor.SetValue(classObject.Object, value);
                    }
                }

                return isValid;
            }

            /// <summary>
            /// A short name is tried first against CommandLineShortName attributes and then as a
            /// long name, so "-output" still finds a member named Output when no short name
            /// matches.
            /// </summary>
            private ValuedMemberObject GetValuedObject(OptionInfo option)
            {
                ValuedMemberObject valuedObject = null;

                if (option.IsNameless)
                {
                    valuedObject = this.remainObject;
                }
                else if (option.IsShortName)
                {
                    valuedObject = this.GetValuedObjectForShortName(option.OptionName);

                    if (valuedObject == null)
                    {
                        valuedObject = this.GetValuedObjectForName(option.OptionName);
                    }
                }
                else
                {
                    valuedObject = this.GetValuedObjectForName(option.OptionName);
                }

                return valuedObject;
            }

            /// <summary>
            /// Collections always report false, so repeated options append elements.
            /// </summary>
            private Boolean IsAlreadySpecified(ValuedMemberObject valuedObject)
            {
                if (valuedObject.Accessor.IsEnumerable)
                {
                    return false;
                }

                return this.addedMemberAccessors[valuedObject.Accessor];
            }

            /// <summary>
            /// Converts one text value according to the member's element type and stores it. False
            /// means the text did not convert. Element types other than enums, Boolean, Int32,
            /// UInt32, Single and String set nothing and still return true.
            /// </summary>
            private Boolean SetOptionImpl(OptionInfo option, ValuedMemberObject valuedObject, String value)
            {
                if (valuedObject.Accessor.ElementValueType.IsEnum)
                {
                    // A null from ParseEnum is taken as text that names no enum value.
                    var objectValue = CommandLineUtil.ParseEnum(valuedObject.Accessor.ElementValueType, value);

                    if (objectValue == null)
                    {
                        return false;
                    }

                    this.SetValue(valuedObject, (Enum)objectValue);
                }
                else if (valuedObject.Accessor.ElementValueType == typeof(Boolean))
                {
                    Boolean boolValue;

                    // Only the exact lowercase words count. "--verbose" alone gives an empty value
                    // and so sets true, while "True" or "1" fail.
                    if (value == "true" || value == String.Empty)
                    {
                        boolValue = true;
                    }
                    else if (value == "false")
                    {
                        boolValue = false;
                    }
                    else
                    {
                        return false;
                    }

                    // Assigned directly rather than through SetValue, because CheckValidMember
                    // rejects collections of Boolean, so this member is always scalar.
                    valuedObject.Accessor.SetValue(valuedObject.Object, boolValue);
                }
                else if (valuedObject.Accessor.ElementValueType == typeof(Int32))
                {
                    Int32 intValue;

                    // Empty text, as from "--count" with no value, is rejected before parsing.
                    // Parse errors and out-of-range numbers also turn into false.
                    if (value == String.Empty)
                    {
                        return false;
                    }

                    // FormatException and OverflowException are turned into false.
                    try
                    {
                        intValue = Int32.Parse(value);
                    }
                    catch (FormatException)
                    {
                        return false;
                    }
                    catch (OverflowException)
                    {
                        return false;
                    }

                    this.SetValue(valuedObject, intValue);
                }
                else if (valuedObject.Accessor.ElementValueType == typeof(UInt32))
                {
                    UInt32 uIntValue;

                    if (value == String.Empty)
                    {
                        return false;
                    }

                    try
                    {
                        uIntValue = UInt32.Parse(value);
                    }
                    catch (FormatException)
                    {
                        return false;
                    }
                    catch (OverflowException)
                    {
                        return false;
                    }

                    this.SetValue(valuedObject, uIntValue);
                }
                else if (valuedObject.Accessor.ElementValueType == typeof(Single))
                {
                    Single floatValue;

                    if (value == String.Empty)
                    {
                        return false;
                    }

                    try
                    {
                        // Single.Parse without a format provider follows the current culture, so
                        // the accepted decimal separator depends on it.
                        floatValue = Single.Parse(value);
                    }
                    catch (FormatException)
                    {
                        return false;
                    }
                    catch (OverflowException)
                    {
                        return false;
                    }

                    this.SetValue(valuedObject, floatValue);
                }
                else if (valuedObject.Accessor.ElementValueType == typeof(String))
                {
                    // A string option needs a value, and an empty nameless argument fails the
                    // whole parse here.
                    if (value == String.Empty)
                    {
                        return false;
                    }

                    this.SetValue(valuedObject, value);
                }

                return true;
            }

            /// <summary>
            /// For a collection, the value is appended through ICollection&lt;TValue&gt;, which
            /// requires the collection's element type to be TValue. For a scalar, the member is
            /// assigned.
            /// </summary>
            private void SetValue<TValue>(ValuedMemberObject valuedObject, TValue value)
            {
                if (valuedObject.Accessor.IsEnumerable)
                {
                    var collectionRef = valuedObject.Value as ICollection<TValue>;
                    collectionRef.Add(value);
                }
                else
                {
                    valuedObject.Accessor.SetValue(valuedObject.Object, value);
                }
            }

            /// <summary>
            /// Chosen for enum values because their static type is Enum. A collection of a specific
            /// enum does not implement ICollection&lt;Enum&gt;, so its Add method is found and
            /// called through reflection instead.
            /// </summary>
            private void SetValue(ValuedMemberObject valuedObject, Enum value)
            {
                if (valuedObject.Accessor.IsEnumerable)
                {
                    Object[] param = new Object[] { value };
                    var methodInfo = valuedObject.Accessor.ValueType.GetMethod("Add");
                    methodInfo.Invoke(valuedObject.Value, param);
                }
                else
                {
                    valuedObject.Accessor.SetValue(valuedObject.Object, value);
                }
            }

            /// <summary>
            /// Matches only when the option text equals the lowercased member name: a member
            /// OutputPath matches "--outputpath" but not "--OutputPath". The first match in member
            /// order wins.
            /// </summary>
            private ValuedMemberObject GetValuedObjectForName(String name)
            {
                var classObject = this.classObject;

                foreach (var valuedObject in classObject.InheritedValuedMemberObjects)
                {
                    if (valuedObject.Accessor.Name.ToLower() == name)
                    {
                        return valuedObject;
                    }
                }

                return null;
            }

            /// <summary>
            /// Returns the first member whose CommandLineShortName equals the name exactly, case
            /// included. Members without the attribute are skipped.
            /// </summary>
            private ValuedMemberObject GetValuedObjectForShortName(String name)
            {
                ValuedMemberObject retValue = null;

                var classObject = this.classObject;

                foreach (var valuedObject in classObject.InheritedValuedMemberObjects)
                {
                    var propertyAttribute = valuedObject.Accessor.GetAttribute<CommandLineShortNameAttribute>();

                    if (propertyAttribute == null)
                    {
                        continue;
                    }

                    if (propertyAttribute.ShortName != name)
                    {
                        continue;
                    }

                    retValue = valuedObject;
                    break;
                }

                return retValue;
            }
        }

        #endregion

        #region Utility

        private class Utility
        {
            /// <summary>
            /// A member is invalid if it carries a list separator but is not a collection, or if it
            /// is a collection of Boolean, because SetOptionImpl writes Boolean values only as
            /// scalars.
            /// </summary>
            public static Boolean CheckValidMember(ValuedMemberObject member)
            {
                if (member.Accessor.HasAttribute<CommandLineListSeparatorAttribute>()
                    && member.Accessor.IsEnumerable == false)
                {
                    return false;
                }

                if (member.Accessor.IsEnumerable
                    && member.Accessor.ElementValueType == typeof(Boolean))
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        //--------------------------------------------------------------

        public static T CreateParseObject(String[] args, Boolean ignoreUnknown)
        {
            // Returns null instead of a partly filled object when any argument fails or T's
            // members are invalid.
            var newObject = new T();

            Boolean result = SetupInstance(args, newObject, ignoreUnknown);

            if (result == false)
            {
                return null;
            }

            return newObject;
        }

        /// <summary>
        /// Arguments are applied in order, and the loop stops at the first false, so the instance
        /// may already hold values from earlier arguments when false is returned. An empty args
        /// array returns true after validation, with only the created empty collections filled in.
        /// </summary>
        public static Boolean SetupInstance(String[] args, T instance, Boolean ignoreUnknown)
        {
            var retValue = true;

            var accessorManager = new AccessorManager();
            var cocreObject = accessorManager.CreateMemberObject(instance, typeof(T));

            var parseObjhectInfo = new ParseObjectInfo(cocreObject);

            if (!parseObjhectInfo.IsValid)
            {
                return false;
            }

            foreach (var arg in args)
            {
                OptionInfo option = new OptionInfo(arg);

                var retval = parseObjhectInfo.SetOption(option, ignoreUnknown);
                // Only the latest result is kept, since every earlier one was true or the loop
                // would already have ended.
                retValue = retval;

                if (retValue == false)
                {
                    break;
                }
            }

            return retValue;
        }
    }
}

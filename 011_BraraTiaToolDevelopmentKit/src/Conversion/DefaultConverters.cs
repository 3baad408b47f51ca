/*
 * Converts objects into a requested destination type, with static routines for primitives, lists
 * and arrays, and general classes, each taking the shared Converter so nested values convert
 * recursively. ConvertClass creates the destination through the converter and records it in the
 * converter's cache before walking properties. It then copies each readable, non-null, non-ignored
 * source property onto a matching destination property, found first by equal type, then by a type
 * the converter can produce, then by name alone. Values either go through a writable setter or are
 * merged into an existing member according to an OverwriteAttribute kind.
 */
using System;
using System.Reflection;
using System.Collections;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
    public class DefaultConverters
    {
        /// <summary>
        /// Primitives need no conversion here: the source object itself is returned unchanged.
        /// </summary>
        public static object ConvertPrimitive(object src, Type dstType, Converter converter)
        {
            object dst = src;
            return dst;
        }

        /// <summary>
        /// Builds a List of the destination's element type, converting every source item through
        /// the converter, then returns it directly or, when dstType is an array, copies it into a
        /// typed array.
        /// </summary>
        public static object ConvertList(object src, Type dstType, Converter converter)
        {
            Ensure.Argument.NotNull(src);

            var enumrable = src as IEnumerable;

            var elemType = ConverterUtil.GetIListElementType(dstType);
            Ensure.Operation.ObjectNotNull(elemType);
            var listType = typeof(System.Collections.Generic.List<>).MakeGenericType(new Type[] { elemType });
            IList list = Activator.CreateInstance(listType) as IList;

            foreach (var item in enumrable)
            {
                var conv = converter.Convert(item, elemType);
                list.Add(conv);
            }

            if (dstType.IsArray)
            {
                var arrayList = new ArrayList(list);
                // ArrayList.ToArray(elemType) yields a strongly typed array, such as int[] rather
                // than object[], so it fits an array-typed destination.
                return arrayList.ToArray(elemType);
            }
            else
            {
                return list;
            }
        }

        public static object ConvertClass(object src, Type dstType, Converter converter)
        {
            if (dstType.IsInterface)
            {
                var message = String.Format("Invalid interface type is specified in converting from[{0}] to [{1}].",
                                             src.GetType().Name, dstType.Name);
                Ensure.Operation.True(false, message);
            }

            // An object of exactly the destination type that can clone itself is cloned rather
            // than copied property by property.
            if ((src.GetType() == dstType) && (src is System.ICloneable))
            {
                return (src as System.ICloneable).Clone();
            }

            // Registering newDst before the property walk lets a nested conversion that reaches
            // src again find this instance, so mutually referencing objects do not recurse
            // indefinitely.
            var newDst = converter.CreateInstance(dstType);

            // NOTE : 相互参照のクラスの場合、コンバート不可能に見えるのでキャッシュへの登録処理を行う.
            converter.TouchToConvertedCache(src, newDst);

            var propInfoArray = GetProperties(src);

            foreach (var propInfo_ in propInfoArray)
            {
                if (IsIgnoredProperty(propInfo_))
                {
                    continue;
                }

                var srcPropInfo = GetReadableProperty(propInfo_);
                if (srcPropInfo == null)
                {
                    continue;
                }

                // Null source values are skipped below, so the destination keeps whatever value
                // its constructor gave that property.
                var srcValue = srcPropInfo.GetValue(src, null);

                if (srcValue == null)
                {
                    continue;
                }

                // srcValue is passed by ref because a derived-type or name match replaces it with
                // the converted value that is then written.
                var dstPropInfo = ConvertProperty(dstType, converter, srcPropInfo, ref srcValue);
                if (dstPropInfo == null)
                {
                    continue;
                }

                Ensure.Operation.ObjectNotNull(!IsIgnoredProperty(dstPropInfo));
                var kind = GetOverwriteKind(dstPropInfo, srcPropInfo);

                // Any overwrite kind merges into the member the new instance already holds instead
                // of replacing it, so no setter is needed on that path.
                if (kind != OverwriteAttribute.KindType.None)
                {
                    try
                    {
                        OverwritePropertyValue(srcValue, newDst, dstPropInfo, kind);
                    } 
                    catch (System.Exception ex)
                    {
                        var message = String.Format("DefaultConverters : Error in OverwritePropertyValue [{0}.{1}]. ",
                                                     dstPropInfo.DeclaringType.Name, dstPropInfo.Name);
                        message += Environment.NewLine + ex.Message;
                        Ensure.Operation.True(false, message);
                    }

                    continue;
                }

                // Only reached when no overwrite kind applies, so the destination property must
                // accept a plain assignment.
                var writablePropInfo = ConverterUtil.GetWritableProperty(dstPropInfo);
                if (writablePropInfo == null)
                {
                    var message = String.Format("DefaultConverters : [{0}.{1}] must be a writable property. Use OverwriteAttribute instead.",
                                                 dstPropInfo.DeclaringType.Name, dstPropInfo.Name);
                    Ensure.Operation.True(false, message);
                }

                writablePropInfo.SetValue(newDst, srcValue, null);
            }

            return newDst;
        }

        // NOTE : プロパティの情報をコピーしてフィールド名を取得できるプロパティを前に持ってくるように並べ替える
        private static PropertyInfo[] GetProperties(object src)
        {
            var propInfoArray = ConverterUtil.GetProperties(src.GetType());
            
            var replacedArray = new PropertyInfo[propInfoArray.Length];

            int newIndex = 0;
            for (int i = 0; i < propInfoArray.Length; i++)
            {
                var fieldName = ConverterUtil.GetNamedPropaertyName(propInfoArray[i]);
                if (fieldName != null)
                {
                    replacedArray[newIndex] = propInfoArray[i];
                    ++newIndex;
                    // Nulling the entry marks it as already placed so the second pass skips it.
                    propInfoArray[i] = null;
                }
            }

            for (int i = 0; i < propInfoArray.Length; i++)
            {
                if (propInfoArray[i] != null)
                {
                    replacedArray[newIndex] = propInfoArray[i];
                    ++newIndex;
                }
            }
    
            return replacedArray;
        }

        /// <summary>
        /// Indexed properties return null because GetValue with no index arguments cannot read
        /// them.
        /// </summary>
        private static PropertyInfo GetReadableProperty(PropertyInfo propInfo)
        {
            propInfo = ConverterUtil.GetReadableProperty(propInfo);
            if (propInfo != null)
            {
                if (propInfo.GetIndexParameters().Length > 0)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            return propInfo;
        }

        /// <summary>
        /// Lookup order is same type, then a type the converter produces, then the same name with
        /// any type. A same-typed destination declared as object is kept only if no more specific
        /// derived-typed property exists.
        /// </summary>
        private static PropertyInfo ConvertProperty(Type dstType, Converter converter, PropertyInfo srcPropInfo, ref object srcValue)
        {
            PropertyInfo dstPropInfo = FindSameTypedProperty(dstType, srcPropInfo);
            if ((dstPropInfo != null) && (dstPropInfo.PropertyType == typeof(object)))
            {
                var derivedPropInfo = FindDerivedTypedProperty(dstType, converter, srcPropInfo, ref srcValue);
                if (derivedPropInfo != null)
                {
                    dstPropInfo = derivedPropInfo;
                }
            }

            if (dstPropInfo == null)
            {
                dstPropInfo = FindDerivedTypedProperty(dstType, converter, srcPropInfo, ref srcValue);  
            }

            if (dstPropInfo == null)
            {
                dstPropInfo = FindNameMatchedProperty(dstType, converter, srcPropInfo, ref srcValue);
            }

            return dstPropInfo;
        }

        private static PropertyInfo FindSameTypedProperty(Type type, PropertyInfo srcPropInfo)
        {
            PropertyInfo dstPropInfo = ConverterUtil.FindSetPropertyFromType(type, srcPropInfo.PropertyType, srcPropInfo.Name);
            if ((dstPropInfo != null) && IsIgnoredProperty(dstPropInfo))
            {
                return null;
            }
            return dstPropInfo;
        }

        /// <summary>
        /// Tries each result type the converter reports for the value's runtime type, in order; the
        /// first non-ignored settable property of that type and name wins, and srcValue is
        /// converted to it. If nothing matches, srcValue is left as it was and null is returned.
        /// </summary>
        private static PropertyInfo FindDerivedTypedProperty(Type type, Converter converter, PropertyInfo srcPropInfo, ref object srcValue)
        {
            PropertyInfo dstPropInfo = null;

            Type[] dstPropTypes = converter.FindConvertionResultTypes(srcValue.GetType());
            foreach (var dstPropType in dstPropTypes)
            {
                dstPropInfo = ConverterUtil.FindSetPropertyFromType(type, dstPropType, srcPropInfo.Name);
                if ((dstPropInfo != null) && IsIgnoredProperty(dstPropInfo))
                {
                    dstPropInfo = null;
                    continue;
                }

                if (dstPropInfo != null)
                {
                    srcValue = converter.Convert(srcValue, dstPropType);
                    break;
                }            
            }
            
            return dstPropInfo;
        }

        private static PropertyInfo FindNameMatchedProperty(Type type, Converter converter, PropertyInfo srcPropInfo, ref object srcValue)
        {
            PropertyInfo dstPropInfo = null;

            // Both public and non-public instance properties are searched, and only the name has
            // to match.
            var props = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var resultProp = Array.Find(props, prop => prop.Name == srcPropInfo.Name);
            if ((resultProp != null) && !IsIgnoredProperty(resultProp))
            {
                srcValue = converter.Convert(srcValue, resultProp.PropertyType);
                // A conversion that yields null means no match, so the caller skips this property.
                if (srcValue != null)
                {
                    dstPropInfo = resultProp;
                }
            }

            return dstPropInfo;
        }

        /// <summary>
        /// The destination's attribute takes precedence; the source's is used only when the
        /// destination has none.
        /// </summary>
        private static OverwriteAttribute.KindType GetOverwriteKind(PropertyInfo dstPropInfo, PropertyInfo srcPropInfo)
        {
            Ensure.Argument.NotNull(dstPropInfo);
            Ensure.Argument.NotNull(srcPropInfo);

            OverwriteAttribute.KindType kind = GetOverwriteKind(dstPropInfo);

            if (kind == OverwriteAttribute.KindType.None)
            {
                kind = GetOverwriteKind(srcPropInfo);
            }
            
            // NOTE : プリミティブ属性はそのまま値をクローンしてあげるべき.
            if (dstPropInfo.PropertyType.IsPrimitive && kind == OverwriteAttribute.KindType.Set)
            {
                return OverwriteAttribute.KindType.None;
            }

            if (srcPropInfo.PropertyType.IsPrimitive && kind == OverwriteAttribute.KindType.Set)
            {
                return OverwriteAttribute.KindType.None;
            }
            
            return kind;
        }

        /// <summary>
        /// Only the first element is inspected: it returns true when that element implements
        /// IChildObject, and false for an empty sequence or any other first element.
        /// </summary>
        private static bool IsEnumerable(object value)
        {
            var values = value as IEnumerable;

            var enumerator = values.GetEnumerator();
            enumerator.Reset();
            if (enumerator.MoveNext())
            {
                var childObj = enumerator.Current as IChildObject;
                if (childObj != null)
                {
                    return true;
                }
            }

            return false;
        }

        private static void OverwritePropertyValue(object values, object conv, PropertyInfo prop, OverwriteAttribute.KindType kind)
        {
            // List kinds modify the collection already held by the new destination object, so that
            // collection has to exist before conversion, for example created in its constructor.
            if (kind == OverwriteAttribute.KindType.ListSet ||
                kind == OverwriteAttribute.KindType.ListSetOneByOne ||
                kind == OverwriteAttribute.KindType.ListAppend)
            {
                var targetPropValues = prop.GetValue(conv, null);
                Ensure.Operation.True((targetPropValues != null), "DefaultConverters : Target must not be null.");

                if (kind == OverwriteAttribute.KindType.ListSet)
                {
                    // ListSet empties the target first, so the result holds only the source items;
                    // ListAppend keeps the existing items.
                    var clearMethod = targetPropValues.GetType().GetMethod("Clear");
                    Ensure.Operation.ObjectNotNull(clearMethod);
                    clearMethod.Invoke(targetPropValues, new object[0]);
                }

                var addRangeMethod = targetPropValues.GetType().GetMethod("AddRange");
                // AddRange is used in one call unless the kind is ListSetOneByOne or the first
                // element is an IChildObject; those cases fall through to adding items one at a
                // time.
                if ((addRangeMethod != null) && !IsEnumerable(values) &&
                    (kind != OverwriteAttribute.KindType.ListSetOneByOne))
                {
                    addRangeMethod.Invoke(targetPropValues, new object[] { values });
                    return;
                }

                var addMethod = targetPropValues.GetType().GetMethod("Add");
                Ensure.Operation.ObjectNotNull(addMethod);
                var paramVals = new object[1];

                foreach (var val in values as IEnumerable)
                {
                    // Items reporting NeedToConverted as false are left out of the target list.
                    if (val is IConditionalConvertedListItem)
                    {
                        if (!(val as IConditionalConvertedListItem).NeedToConverted)
                        {
                            continue;
                        }
                    }
                    paramVals[0] = val;
                    addMethod.Invoke(targetPropValues, paramVals);
                }

                return;
            }

            // Set hands the whole source value to the existing member's ISettable.Set, which
            // decides how to absorb it.
            if (kind == OverwriteAttribute.KindType.Set)
            {
                var targetPropParent = prop.GetValue(conv, null);
                Ensure.Operation.True((targetPropParent != null), "DefaultConverters : Target must not be null.");

                var settable = targetPropParent as ISettable;
                if (settable == null)
                {
                    var message = String.Format("DefaultConverters : [{0}] must implement ISettable.", targetPropParent.GetType().Name);
                    Ensure.Operation.True(false, message);
                }
                settable.Set(values);
            }
        }

        private static bool IsIgnoredProperty(PropertyInfo prop)
        {
            Ensure.Argument.NotNull(prop);

            // A ConversionIgnoreAttribute on the property excludes it, whether it is on the source
            // or the destination side.
            return ConverterUtil.FindPropertyAttribute<ConversionIgnoreAttribute>(prop) != null;
        }
   
        private static OverwriteAttribute.KindType GetOverwriteKind(PropertyInfo prop)
        {
            Ensure.Argument.NotNull(prop);

            OverwriteAttribute attr = null;
            // Walks up the chain of base property declarations, so an attribute on an override is
            // taken before one on a base declaration, and a plain override still inherits its
            // base's kind.
            while (prop != null)
            {
                attr = ConverterUtil.FindPropertyAttribute<OverwriteAttribute>(prop);
                prop = ConverterUtil.GetBasePropertyInfo(prop);

                if (attr != null)
                {
                    return attr.Kind;
                }
            }

            return OverwriteAttribute.KindType.None;
        }
    }
}

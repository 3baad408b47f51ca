/*
 * Walks an object graph by reflection and sets each empty list held by a property marked with
 * TrimListIfEmptyAttribute to null, recording every replacement in a Context. Context.RestoreAll
 * puts the original list objects back, so the same Context must be kept from Trim until
 * RestoreAll. The Context also records visited instances, so an object reached twice, including
 * through a cycle, is walked only once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
	public static class EmptyListTrimer
	{
		public class Context
		{
			public Context()
			{
				this.CheckedInstancies = new List<object>();
				this.TrimedLists = new List<TrimedList>();
			}

			public List<object> CheckedInstancies { get; set; }

			public List<TrimedList> TrimedLists { get; set; }

			public void RestoreAll()
			{
				foreach (var trimedList in this.TrimedLists)
				{
					trimedList.Resotore();
				}
			}

			public class TrimedList
			{
				private readonly object m_Owner;
				private readonly PropertyInfo m_PropertyInfo;
				private readonly IList m_TrimedListValue;

				public TrimedList(object owner, PropertyInfo propertyInfo, IList trimedListValue)
				{
					m_Owner = owner;
					m_PropertyInfo = propertyInfo;
					m_TrimedListValue = trimedListValue;
				}

				public void Resotore()
				{
					// Sets back the very list instance that was removed, so the property holds
					// that same empty list again.
					m_PropertyInfo.SetValue(m_Owner, m_TrimedListValue, null);
				}
			}
		}

		public static void Trim(object target, Context context)
		{
			if (target == null) { return; }

			if (target.GetType().IsPrimitive) { return; }

			/* オブジェクトの包含関係が循環していた場合に、スタック オーバーフローの例外の発生を防ぐため。
			*  ISupportInterIdRegistrationUpdatable<T> に代表されるなどの後方参照を含んだ構造が一例
			*/
			if (context.CheckedInstancies.Exists(instance => object.ReferenceEquals(instance, target))) { return; }

			context.CheckedInstancies.Add(target);

			foreach (var propertyInfo in target.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (propertyInfo.GetIndexParameters().Length > 0) { continue; }

				var readableProperty = ConverterUtil.GetReadableProperty(propertyInfo);
				if (readableProperty == null) { continue; }

				var writablePropertyInfo = ConverterUtil.GetWritableProperty(readableProperty);
				if (writablePropertyInfo == null) { continue; }

				// Values that are not lists, including null, are passed to a recursive Trim; a
				// null value returns at its first check.
				var xmlList = writablePropertyInfo.GetValue(target, null);
				var list = xmlList as IList;

				if (list == null)
				{
					EmptyListTrimer.Trim(xmlList, context);
					continue;
				}

				// A list that is not marked, or that holds items, is kept and its items are
				// walked; only an empty marked list is replaced by null.
				if (IsTrimable(writablePropertyInfo) == false || list.Count != 0)
				{
					foreach (var item in list)
					{
						EmptyListTrimer.Trim(item, context);
					}

					continue;
				}

				context.TrimedLists.Add(new Context.TrimedList(target, writablePropertyInfo, list));
				writablePropertyInfo.SetValue(target, null, null);
			}
		}

		private static bool IsTrimable(PropertyInfo info)
		{
			return ConverterUtil.FindPropertyAttribute<TrimListIfEmptyAttribute>(info) != null;
		}
	}
}

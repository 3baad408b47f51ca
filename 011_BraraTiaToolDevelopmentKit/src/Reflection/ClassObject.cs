/*
 * Wraps an object together with a class accessor and hands out wrapper objects for its fields,
 * properties and methods, each built from the same wrapped object and one member accessor. Base
 * lazily builds a wrapper for the same object seen through its base type's accessor, looked up in
 * the accessor manager. InheritedValuedMemberObjects follows these Base wrappers to list valued
 * members level by level, starting with this class. The member listings are lazy iterators, so new
 * wrappers are created on every enumeration.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public class ClassObject : MemberObject
    {
        #region 初期化

        // コンストラクタ
        public ClassObject(object obj, IClassAccessor classAccessor)
            : base(obj, classAccessor)
        {
        }

        // アクセサを取得
        public IClassAccessor Accessor { get { return base.Accessor as IClassAccessor; } }

        #endregion

        #region 継承構造

        // 基本オブジェクトを取得
        public ClassObject Base
        {
            get
            {
                // A dirty flag is used instead of a null check so that a null result from
                // CreateBaseObject is cached too; the lookup runs at most once per instance.
                if (baseObjectDirty)
                {
                    baseObject = CreateBaseObject();
                    baseObjectDirty = false;
                }
                return baseObject;
            }
        }
        private ClassObject baseObject;
        private bool baseObjectDirty = true;

        // 基本オブジェクトを取得
        private ClassObject CreateBaseObject()
        {
            // Without a manager no base accessor can be found; Base then stays null, which ends
            // any inheritance walk.
            if (Accessor.AccessorManager == null) return null;
            IClassAccessor baseAccessor = Accessor.AccessorManager.GetAccessor(Accessor.Info.BaseType);
            if (baseAccessor == null) return null;
            // The base wrapper shares this same instance and only swaps the accessor, so it
            // exposes the base type's members of this object.
            return new ClassObject(Object, baseAccessor);
        }

        #endregion

        #region メンバ参照

        // オブジェクト一覧取得
        public IEnumerable<MemberObject> MemberObjects
        {
            get
            {
                foreach (IMemberAccessor memberAccessor in Accessor.Members)
                {
                    // Accessors that are neither fields nor properties give null here and are left
                    // out of the listing.
                    MemberObject memberObject = CreateMemberObject(memberAccessor);
                    if (memberObject == null) continue;
                    yield return memberObject;
                }
            }
        }

        // 値付きオブジェクト一覧取得
        public IEnumerable<ValuedMemberObject> ValuedMemberObjects
        {
            get
            {
                foreach (IMemberAccessor memberAccessor in Accessor.ValuedMembers)
                {
                    // Entries that are not valued member accessors are skipped without error.
                    if (!(memberAccessor is IValuedMemberAccessor)) continue;
                    ValuedMemberObject memberObject = CreateMemberObject(memberAccessor) as ValuedMemberObject;
                    // A valued accessor that does not produce a ValuedMemberObject throws, so
                    // callers never receive null entries.
                    if (memberObject == null) throw new Exception("internal error");
                    yield return memberObject;
                }
            }
        }

        // 値付きオブジェクト一覧取得（継承）
        public IEnumerable<ValuedMemberObject> InheritedValuedMemberObjects
        {
            get
            {
                // Walks up the inheritance chain until the accessor describes System.Object, so
                // members of object itself are never listed. If Base returns null first (no
                // manager or no accessor for a base type), the walk ends there.
                for (ClassObject info = this; info != null && info.Accessor.Info != typeof(object); info = info.Base)
                {
                    foreach (ValuedMemberObject memberObject in info.ValuedMemberObjects)
                        yield return memberObject;
                }
            }
        }

        // フィールド一覧取得
        public IEnumerable<FieldObject> FieldObjects
        {
            get
            {
                foreach (IFieldAccessor fieldAccessor in Accessor.Fields)
                    yield return new FieldObject(Object, fieldAccessor);
            }
        }

        // プロパティ一覧取得
        public IEnumerable<PropertyObject> PropertyObjects
        {
            get
            {
                foreach (IPropertyAccessor propertyAccessor in Accessor.Properties)
                    yield return new PropertyObject(Object, propertyAccessor);
            }
        }

        // メソッド一覧取得
        public IEnumerable<MethodObject> MethodObjects
        {
            get
            {
                foreach (IMethodAccessor propertyMethod in Accessor.Methods)
                    yield return new MethodObject(Object, propertyMethod);
            }
        }

        // オブジェクト取得
        private MemberObject CreateMemberObject(IMemberAccessor accessor)
        {
            // Fields are tested before properties; any other accessor kind returns null, which
            // MemberObjects skips.
            if (accessor is IFieldAccessor)
                return new FieldObject(Object, accessor as IFieldAccessor);
            if (accessor is IPropertyAccessor)
                return new PropertyObject(Object, accessor as IPropertyAccessor);
            return null;
        }

        #endregion
    }
}

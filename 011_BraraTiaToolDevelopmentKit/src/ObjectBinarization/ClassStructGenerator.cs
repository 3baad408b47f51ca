/*
 * Generates the C++ data struct Res<ClassName>Data describing one reflected class's binary layout.
 * The header picks a base: the parent's data struct when the class inherits, otherwise the data
 * block header type if BinaryDataBlockAttribute is present, otherwise none; inheritance roots also
 * get a typeInfo member first. DeclareMembers walks the fields in EnumerateFields order with a
 * running byte offset and emits explicit u8 padding arrays wherever a field's alignment requires
 * them. The offset comes from CalcPadding and CalcSize while DeclareMember writes the text, so a
 * size change in one needs the matching change in the others.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class ClassStructGenerator : ICodeGenerator
    {
        readonly ClassAccessor _ClassAccessor;

        public ClassStructGenerator( ClassAccessor classAccessor )
        {
            _ClassAccessor = classAccessor;

            BinarizeUtil.RegistExtraPrimitives();
        }

        public string GetCodeString()
        {
            string codeString = string.Empty;
            codeString += DeclareHeaderLine();
            codeString += DeclareMembers();
            codeString += DeclareFooterLine();
            return codeString;
        }

        string DeclareHeaderLine()
        {
            string str = string.Empty;
            str += "struct Res" + _ClassAccessor.ClassName + "Data";

            BinaryDataBlockAttribute dbAttr = _ClassAccessor.GetAttribute<BinaryDataBlockAttribute>();
            IClassAccessor inheritFrom = _ClassAccessor.InheritFrom;
            if (inheritFrom == null)
            {
                if ( dbAttr != null )
                {
                    str += " : public " + dbAttr.DataHeader.GetTypeString();
                }
            }
            else
            {
                str += " : public Res" + inheritFrom.ClassName + "Data";
            }
            str += "\n";
            str += "{\n";

            // Only the inheritance root declares typeInfo; derived structs receive it through
            // their C++ base.
            if( _ClassAccessor.IsInheritanceRoot )
            {
                str += "    " + "nw::ut::ResTypeInfo typeInfo;\n";
            }

            return str;
        }

        string DeclareFooterLine()
        {
            string str = string.Empty;
            str += "};\n";
            str += "\n";

            return str;
        }

        string DeclareMembers()
        {
            string stream = string.Empty;

            // offset is the running byte position within this class's own members; nameIndex
            // numbers the padding arrays so each gets a unique name, _padding_0, _padding_1 and so
            // on.
            uint offset = 0, nameIndex = 0;
            foreach ( FieldAccessor fa in _ClassAccessor.EnumerateFields() )
            {
                // Here align is the padding byte count. Example: after a u8 at offset 0, a
                // 4-aligned field at offset 1 gets 3 bytes, emitted as u8 _padding_0[3];, and with
                // its size of 4 the offset moves to 8.
                uint align = CalcPadding( fa, offset );
                if ( align > 0 )
                {
                    stream += MakePaddingFormatter( align, nameIndex );
                    ++nameIndex;
                }

                stream += DeclareMember( fa );

                uint size = CalcSize( fa );
                // A variable collection also emits a 4-byte count field ahead of its offset.
                if ( fa.IsEnumerable && !fa.IsFixedArray )
                {
                    // With CalcSize returning 4 for such a field, the total is 8 bytes.
                    size += 4;
                }
                offset += align + size;
            }

            return stream;
        }

        /// <summary>
        /// Returns the bytes to insert before fa so it starts on its alignment. Inline primitives
        /// and structs that are not variable arrays use the field's own Align; everything else
        /// aligns to 4.
        /// </summary>
        uint CalcPadding( FieldAccessor fa, uint offset )
        {
            Ensure.Argument.NotNull( fa );

            uint align;
            if ( !fa.IsVariableArray && ( BinarizeUtil.IsPrimitive( fa ) || fa.IsStruct ) )
            {
                align = fa.Align;
            }
            else
            {
                align = 4; // fixed size
            }

            Ensure.Operation.True( ( align & ( align - 1 ) ) == 0 );
            // Round up to the next multiple of align: offset 6 with align 4 gives (6 + 3) & ~3 =
            // 8, so 2 bytes of padding; an already aligned offset gives 0.
            uint newOffset = ( offset + align - 1 ) & ~( align - 1 );
            return newOffset - offset;
        }

        string MakePaddingFormatter( uint align, uint nameIndex )
        {
            string str = string.Empty;
            str += "    " + "u8 _padding_" + nameIndex + "[" + align + "];\n";
            return str;
        }

        /// <summary>
        /// Starts from a 4-byte slot. Primitives that are not variable collections take the
        /// converter's PrimitiveSize; a fixed array multiplies the per-element size by Count, so 3
        /// elements of a 2-byte primitive make 6 bytes, while 3 non-primitive elements make 12.
        /// </summary>
        uint CalcSize( FieldAccessor fa )
        {
            Ensure.Argument.NotNull( fa );

            uint size = 4;

            if ( fa.IsFixedArray || BinarizeUtil.IsPrimitive( fa ) )
            {
                IPrimitiveConverter converter = PrimitiveConverterFactory.Instance.GetConverter( fa );
                if ( BinarizeUtil.IsPrimitive( fa ) && !( fa.IsEnumerable && !fa.IsFixedArray ) )
                {
                    size = converter.PrimitiveSize;
                }
            }

            if ( fa.IsFixedArray )
            {
                BinaryFixedArrayAttribute fixedAttr = fa.GetAttribute<BinaryFixedArrayAttribute>();
                size = size * fixedAttr.Count;
            }

            return size;
        }

        /// <summary>
        /// Type text: nw::ut::Offset for variable arrays and class references, the converter's
        /// resource type for primitives, nw::ut::BinString for strings, and an inline Res...Data
        /// struct for struct fields.
        /// </summary>
        string GetMemberTypeString( FieldAccessor fa )
        {
            Ensure.Argument.NotNull( fa );

            if ( fa.IsVariableArray )
            {
                return "nw::ut::Offset";
            }
            else
            {
                IPrimitiveConverter converter = PrimitiveConverterFactory.Instance.GetConverter( fa );
                if ( BinarizeUtil.IsPrimitive( fa ) )
                {
                    return converter.GetResString();
                }
                else if ( fa.IsString )
                {
                    return "nw::ut::BinString";
                }
                else if ( fa.IsStruct )
                {
                    return "Res" + BinarizeUtil.BinarizeName( fa.ElementType ) + "Data";
                }
                else
                {
                    return "nw::ut::Offset";
                }
            }

        }

        string DeclareMember( FieldAccessor fa )
        {
            Ensure.Argument.NotNull( fa );

            IPrimitiveConverter converter = PrimitiveConverterFactory.Instance.GetConverter( fa );

            // build member name
            char[] cs = fa.Name.ToCharArray();
            // The first letter is upper-cased, e.g. items becomes Items; an empty name would throw
            // here.
            cs[ 0 ] = char.ToUpper( cs[ 0 ] );
            string privateName = new string( cs );

            // build member type string
            string memberTypeString = GetMemberTypeString( fa );

            // build whole member definition
            string memberDefinition = "    " + memberTypeString;

            // variable name
            if ( ( BinarizeUtil.IsPrimitive( fa ) || fa.IsStruct ) && !fa.IsVariableArray )
            {
                // Inline primitives and structs get the m_ prefix, e.g. m_Items; all other fields
                // get the to prefix, e.g. toItems.
                privateName = "m_" + privateName;
            }
            else
            {
                privateName = "to" + privateName;
            }

            // build final result
            if ( fa.IsEnumerable )
            {
                if ( fa.IsFixedArray )
                {
                    // Fixed arrays are declared inline with the element count in brackets, e.g.
                    // [4] for four elements.
                    BinaryFixedArrayAttribute fixedAttr = fa.GetAttribute<BinaryFixedArrayAttribute>();
                    Ensure.Operation.ObjectNotNull( fixedAttr );
                    memberDefinition += " " + privateName + "[" + fixedAttr.Count + "];\n";
                }
                // if fa is dictionarizable, make count field.
                else if ( fa.IsDictionarizable )
                {
                    // Dictionary and variable collections put a ResS32 count line before the
                    // member line; a variable list named items yields nw::ut::ResS32
                    // m_ItemsTableCount; followed by nw::ut::Offset toItemsTable;.
                    memberDefinition = "    nw::ut::ResS32 m_" + new string( cs ) + "DicCount;\n" + memberDefinition;
                    memberDefinition += " " + privateName + "Dic;\n";
                }
                else
                {
                    memberDefinition = "    nw::ut::ResS32 m_" + new string( cs ) + "TableCount;\n" + memberDefinition;
                    memberDefinition += " " + privateName + "Table;\n";
                }
            }
            else
            {
                memberDefinition += " " + privateName + ";\n";
            }

            return memberDefinition;
        }
    }
}

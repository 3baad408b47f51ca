/*
 * Generates the C++ accessor class declaration for one reflected class as a string. GetCodeString
 * concatenates a head, one field macro line per field from EnumerateFields, and a closing brace,
 * in that order. The head differs for an inheritance root, which wraps its own Res...Data struct
 * through ResCommon, and for a derived class, which extends its parent's accessor class. Each
 * field's macro name is assembled from a kind suffix and an optional container suffix, then filled
 * with the element type and the field name.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class ClassAccessorGenerator : ICodeGenerator
    {
        readonly ClassAccessor _ClassAccessor;
        /// <summary>
        /// Converter lookup done for every field, but only consulted in the primitive branches of
        /// DeclareMemberAccessor.
        /// </summary>
        IPrimitiveConverterFactory _PrimitiveConverterFactory = PrimitiveConverterFactory.Instance;

        public ClassAccessorGenerator( ClassAccessor classAccessor )
        {
            _ClassAccessor = classAccessor;

            // Run in the constructor so it has completed before any code string is built.
            BinarizeUtil.RegistExtraPrimitives();
        }

        public string GetCodeString()
        {
            string stream = string.Empty;
            stream += this.DeclareHeadLines();

            stream += this.DeclareMemberAccessor();

            stream += this.DeclareTailLines();
            return stream;
        }

        #region Declare Lines

        /// <summary>
        /// Picks the root or derived head by whether InheritFrom is null, then adds the data
        /// header's resource line, indented inside the class body, when the class carries
        /// BinaryDataBlockAttribute.
        /// </summary>
        string DeclareHeadLines()
        {
            string str = string.Empty;
            IClassAccessor inheritFrom = _ClassAccessor.InheritFrom;
            if (inheritFrom == null)
            {
                str += this.DeclareRootHeadLine();
            }
            else
            {
                str += this.DeclareNonRootHeadLine( inheritFrom );
            }

            str += "\n";
            BinaryDataBlockAttribute dbAttr = _ClassAccessor.GetAttribute<BinaryDataBlockAttribute>();
            if ( dbAttr != null )
            {
                str += "    " + dbAttr.DataHeader.GetResString() + "\n";
            }
            return str;
        }

        string DeclareRootHeadLine()
        {
            string str = string.Empty;
            // For a ClassName of Node this gives "class ResNode : public
            // nw::ut::ResCommon<ResNodeData>", naming the same data struct that
            // ClassStructGenerator declares as ResNodeData.
            str += "class Res" + _ClassAccessor.ClassName + " : public nw::ut::ResCommon<Res" + _ClassAccessor.ClassName + "Data>\n";
            str += "{\n";
            str += "public:\n";
            str += "    NW_RES_CTOR( Res" + _ClassAccessor.ClassName + " )\n";

            return str;
        }

        string DeclareNonRootHeadLine( IClassAccessor father )
        {
            string str = string.Empty;
            // Derived classes extend the parent accessor instead of ResCommon, e.g. class ResLeaf
            // : public ResNode.
            str += "class Res" + _ClassAccessor.ClassName + " : public Res" + father.ClassName + "\n";
            str += "{\n";
            str += "public:\n";
            str += "    NW_RES_CTOR_INHERIT( Res" + _ClassAccessor.ClassName + ", Res" + father.ClassName + " )\n";

            return str;
        }

        string DeclareTailLines()
        {
            string str = string.Empty;
            str += "};\n";
            str += "\n";

            return str;
        }

        #endregion

        #region Declare Member Accessor for Refactoring

        string DeclareMemberAccessor()
        {
            string stream = string.Empty;
            foreach ( FieldAccessor fa in _ClassAccessor.EnumerateFields() )
            {
                string memberAccessMacroName = string.Empty;

                IPrimitiveConverter converter = this._PrimitiveConverterFactory.GetConverter( fa );

                // Kind suffix: strings are tested first, so a string field never gets a primitive,
                // struct or class suffix; a primitive whose converter reports IsStruct is declared
                // with _STRUCT.
                if ( fa.IsString )
                {
                    memberAccessMacroName += "_STRING";
                }
                else if ( BinarizeUtil.IsPrimitive( fa ) )
                {
                    if ( converter.IsStruct )
                    {
                        memberAccessMacroName += "_STRUCT";
                    }
                    else
                    {
                        memberAccessMacroName += "_PRIMITIVE";
                    }
                }
                else if ( fa.IsStruct )
                {
                    memberAccessMacroName += "_STRUCT";
                }
                else
                {
                    memberAccessMacroName += "_CLASS";
                }

                // Container suffix: at most one is added, with dictionary taking precedence over
                // fixed array and fixed array over variable list; a single value gets none.
                if ( fa.IsDictionarizable )
                {
                    memberAccessMacroName += "_DIC";
                }
                else if ( fa.IsFixedArray )
                {
                    memberAccessMacroName += "_FIXED_LIST";
                }
                else if ( fa.IsVariableArray )
                {
                    memberAccessMacroName += "_LIST";
                }

                // build member access macro string
                char[] cs = fa.Name.ToCharArray();
                cs[ 0 ] = char.ToUpper( cs[ 0 ] );
                string macroParamFieldName = new string( cs );

                string codeString = string.Empty;

                codeString += "    ";
                codeString += "NW_RES_FIELD";
                codeString += memberAccessMacroName + "_DECL( ";
                // Type argument: the converter's type string for primitives, Res plus the element
                // type's accessor ClassName for structs and classes, and none for strings.
                // Example: a variable list named children whose element accessor ClassName is Node
                // becomes NW_RES_FIELD_CLASS_LIST_DECL( ResNode, Children ).
                if ( BinarizeUtil.IsPrimitive( fa ) )
                {
                    codeString += converter.GetTypeString() + ", ";
                }
                else if ( !fa.IsString )
                {
                    codeString += "Res" + ClassAccessor.GetAccessor( fa.ElementType ).ClassName + ", ";
                }

                codeString += macroParamFieldName;
                // Dictionary fields get a third argument, the Name of the dictionarizer created by
                // BinaryDictionarizableAttribute.
                if ( fa.IsDictionarizable )
                {
                    codeString += ", " + fa.GetAttribute<BinaryDictionarizableAttribute>().Dictionarizer.Name;
                }
                codeString += " )\n";

                stream += codeString;
            }

            return stream;
        }

        #endregion
    }
}

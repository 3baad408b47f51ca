/*
 * Produces the opening text of a generated C++ header: a banner comment naming the project and
 * file, an include guard, the library includes with a using directive, and one opening namespace
 * line per namespace segment. The three settable strings are read only when GetCodeString runs, so
 * they can be set in any order beforehand. No #endif or closing brace appears in this output.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class FileHeaderGenerator : ICodeGenerator
    {
        public string ProjectName { get { return this._projectName; } set { this._projectName = value; } }
        public string FileName { get { return this._fileName; } set { this._fileName = value; } }
        public string Namespace { get { return this._namespace; } set { this._namespace = value; } }

        string HeaderCommentString
        {
            get
            {
                // Project and file names fill the {0} and {1} placeholders; the rest of the banner
                // is fixed text.
                return string.Format(
                    "/*---------------------------------------------------------------------------* \n" +
                    "  Project: {0} \n" +
                    "  File   : {1} \n" +
                    "  \n" +
                    "  Copyright (C)2009 Cyletec  All rights reserved. \n" +
                    "  \n" +
                    "  These coded instructions, statements, and computer programs contain \n" +
                    "  proprietary information of Cyletec of America Inc. and/or Cyletec \n" +
                    "  Company Ltd., and are protected by Federal copyright law.  They may \n" +
                    "  not be disclosed to third parties or copied or duplicated in any form, \n" +
                    "  in whole or in part, without the prior written consent of Cyletec. \n" +
                    " *---------------------------------------------------------------------------*/\n",
                    _projectName,
                    _fileName
                  );
            }
        }
        string IncludeString
        {
            get
            {
                string str = string.Empty;
                str += "#include <nw/ut/ut_ResUtil.h>\n";
                str += "#include <nw/ut/ut_ResDictionary.h>\n";
                str += "\n";
                str += "using namespace nw::ut;\n";

                return str;
            }
        }
        string NameSpaceString
        {
            get
            {
                string str = string.Empty;
                string[] sep = new string[]{ "::" };
                // Splits on :: and drops empty pieces, so a::b and a::::b both give namespace a {
                // then namespace b {, and an empty string gives no lines.
                string[] spaces = _namespace.Split( sep, StringSplitOptions.RemoveEmptyEntries );
                foreach ( string spaceName in spaces )
                {
                    // {{ in the format string writes a single literal brace.
                    str += string.Format( "namespace {0} {{\n", spaceName );
                }

                return str;
            }
        }
        string IncludeGardString
        {
            get
            {
                string str = string.Empty;
                // NW_ plus the upper-cased file name with dots turned into underscores, e.g.
                // file_name.h gives NW_FILE_NAME_H_.
                string marco = "NW_" + _fileName.Replace( '.', '_' ).ToUpper() + "_";
                str += "#ifndef " + marco + "\n";
                str += "#define " + marco + "\n";
                return str;
            }
        }

        #region CodeGenerator

        /// <summary>
        /// Placeholder values used if the setters are never called.
        /// </summary>
        string _projectName = "project_name";
        string _fileName = "file_name.h";
        string _namespace = "project_name";
        public string GetCodeString()
        {
            string stream = string.Empty;
            stream += this.HeaderCommentString;
            stream += "\n";

            stream += this.IncludeGardString;
            stream += "\n";

            stream += this.IncludeString;
            stream += "\n";

            stream += this.NameSpaceString;
            stream += "\n";

            return stream;
        }

        #endregion
    }
}

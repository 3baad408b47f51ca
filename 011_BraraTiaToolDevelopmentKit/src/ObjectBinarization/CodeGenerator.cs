/*
 * Exposes file-level settings that forward to the part generators: ProjectName to the prolog only,
 * FileName and Namespace to both prolog and epilog, and the class list to the body.
 */
namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class CodeGenerator : StructualCodeGenerator<FileHeaderGenerator, FileBodyGenerator, FileFooterGenerator>
    {
        public string ProjectName { set { this.PrologGenerator.ProjectName = value; } }
        public string FileName { set { this.PrologGenerator.FileName = value; this.EpilogGenerator.FileName = value; } }
        public string Namespace { set { this.PrologGenerator.Namespace = value; this.EpilogGenerator.Namespace = value; } }
        public ClassAccessorCollection ClassAccessorList { get { return this.BodyGenerator.ClassAccessorList; } set { this.BodyGenerator.ClassAccessorList = value; } }
    }
}

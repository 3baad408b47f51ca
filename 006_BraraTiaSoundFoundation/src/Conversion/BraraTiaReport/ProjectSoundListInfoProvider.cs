/*
 * Supplies the report's sound list: a fixed caption plus the sounds held by the project service,
 * with the report traits and list output passed through to the ListInfoProvider base.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    // プロジェクト内の全サウンドの情報を列挙します。
    internal class ProjectSoundListInfoProvider : ListInfoProvider<Projects.Sound>
    {
        private SoundProjectService m_projectService;

        public ProjectSoundListInfoProvider(
            SoundProjectReportTraits    traits,
            SoundProjectService         projectService,
            ListOutput                  listOutput )
            : base(traits, listOutput)
        {
            m_projectService = projectService;
        }

        //--------------------------------------------------
        //
        // ListInfoProvider
        //
        //--------------------------------------------------

        public override string Caption
        {
            get { return "Sound List"; }
        }

        public override IEnumerable<Projects.Sound> Items
        {
            // The service is read on each access, so the list shows whichever sounds it holds at
            // the moment the report enumerates Items.
            get { return m_projectService.Sounds; }
        }
    }
}

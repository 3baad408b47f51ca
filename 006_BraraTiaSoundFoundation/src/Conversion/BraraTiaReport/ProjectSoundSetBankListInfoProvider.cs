/*
 * Supplies the project-wide bank list: a fixed caption plus the sound set banks held by the
 * project service, with the report traits and list output passed through to the ListInfoProvider
 * base.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    // プロジェクト内の全サウンドセットバンクの情報を列挙します。
    internal class ProjectSoundSetBankListInfoProvider : ListInfoProvider<SoundSetBank>
    {
        private SoundProjectService m_projectService;

        public ProjectSoundSetBankListInfoProvider(
                SoundProjectReportTraits    traits,
                SoundProjectService         projectService,
                ListOutput                  listOutput)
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
            get { return "Bank List"; }
        }

        public override IEnumerable<SoundSetBank> Items
        {
            // The service is read on each access, so the list shows whichever banks it holds at
            // the moment the report enumerates Items.
            get { return m_projectService.SoundSetBanks; }
        }
    }
}

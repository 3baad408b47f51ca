/*
 * Supplies the report's player list: a fixed caption plus the players held by the project service,
 * with the report traits and list output passed through to the ListInfoProvider base.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    // プロジェクト内の全プレイヤーの情報を列挙します。
    internal class ProjectPlayerListInfoProvider : ListInfoProvider<Player>
    {
        private SoundProjectService m_projectService;

        public ProjectPlayerListInfoProvider(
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
            get { return "Player List"; }
        }

        public override IEnumerable<Player> Items
        {
            // The service is read on each access, so the list shows whichever players it holds at
            // the moment the report enumerates Items.
            get { return m_projectService.Players; }
        }
    }
}

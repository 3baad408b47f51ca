/*
 * Supplies the report's group list: a fixed caption plus the groups held by the project service,
 * with the report traits and list output passed through to the ListInfoProvider base.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    // プロジェクト内の全グループの情報を列挙します。
    internal class ProjectGroupListInfoProvider : ListInfoProvider<Group>
    {
        private SoundProjectService m_projectService;

        public ProjectGroupListInfoProvider(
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
            get { return "Group List"; }
        }

        public override IEnumerable<Group> Items
        {
            // The service is read on each access, so the list shows whatever groups it holds when
            // the report enumerates Items.
            get { return m_projectService.Groups; }
        }
    }
}

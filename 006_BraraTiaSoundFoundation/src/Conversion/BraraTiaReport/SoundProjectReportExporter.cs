/*
 * Renders a sound project as an indented HTML page through an XmlTextWriter, with
 * HtmlReportExporter supplying the head, title, footer, section buttons and item tables. Export
 * picks one of two layouts: every enabled list for the whole project, or the same lists repeated
 * per sound set behind a row of script links. Each enabled list whose name matches one of the four
 * list-name constants goes through WriteComponentList, which pairs a list provider with an item
 * provider. The exporter field is set only during one Export call, so the private writers work
 * only when called from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    /// <summary>
    /// This object operates the output for the sound project.
    /// </summary>
    public class SoundProjectReportExporter
    {
        /// <summary>
        /// The defined name of the sound list.
        /// </summary>
        public const string SoundListName = "Sounds";

        /// <summary>
        /// The defined name of the group list.
        /// </summary>
        public const string GroupListName = "Groups";

        /// <summary>
        /// The defined name of the player list.
        /// </summary>
        public const string PlayerListName = "Players";

        /// <summary>
        /// The defined name of the sound-set-bank list.
        /// </summary>
        public const string SoundSetBankListName = "SoundSetBanks";

        /// <summary>
        /// Holds the HtmlReportExporter for the current Export call; WriteComponentList reads it,
        /// and Export resets it to null in its finally block, so it is null outside a call.
        /// </summary>
        private HtmlReportExporter exporter;

        /// <summary>
        /// Copied into each new HtmlReportExporter at the start of Export, so changing it affects
        /// only later exports.
        /// </summary>
        private string generator;

        /// <summary>
        /// The string of the generator.
        /// </summary>
        public string Generator
        {
            get { return generator; }
            set { generator = value; }
        }

        /// <summary>
        /// Exports the report for the project with sound list output.
        /// </summary>
        /// <param name="writer">TextWriter that is used to export</param>
        /// <param name="projectService">Sound project service object, the exported sound project.</param>
        /// <param name="soundListOutput">Sound list output object.</param>
        public void Export(
            TextWriter writer, SoundProjectService projectService, SoundListOutput soundListOutput)
        {
            // Each argument is checked with Ensure.Argument.NotNull before anything is written to
            // the writer.
            Ensure.Argument.NotNull(writer);
            Ensure.Argument.NotNull(projectService);
            Ensure.Argument.NotNull(soundListOutput);

            try
            {
                // A fresh exporter is built per call; the title combines project name and output
                // title, e.g. project "Demo" with output title "All" gives "Demo Project Sound
                // List - All".
                exporter = new HtmlReportExporter
                {
                    Title = string.Format(
                        "{0} Project Sound List - {1}",
                        projectService.Project.Name, soundListOutput.Title),
                    Generator = this.Generator,
                };

                // The using block disposes the XmlTextWriter even when the switch below throws.
                using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
                {
                    xmlWriter.Formatting = Formatting.Indented;

                    // Elements must be closed in reverse order of opening; body and html are
                    // closed only after the footer.
                    xmlWriter.WriteStartElement("html");

                    exporter.WriteHtmlHeader(xmlWriter);

                    xmlWriter.WriteStartElement("body");

                    exporter.WriteTitle(xmlWriter);

                    // The switch only selects the body content; header, title and footer are
                    // written the same way for both layouts.
                    switch (soundListOutput.OutputType)
                    {
                        case SoundListOutputType.EntireSoundProject:
                            {
                                WriteEntireSoundProject(xmlWriter, projectService, soundListOutput);
                                break;
                            }
                        case SoundListOutputType.EachSoundSet:
                            {
                                // The outer div groups the link row and all per-set blocks
                                // together.
                                xmlWriter.WriteStartElement("div");
                                WriteSoundSetSeparator(xmlWriter, projectService);
                                WriteEachSoundSetList(xmlWriter, projectService, soundListOutput);
                                xmlWriter.WriteFullEndElement();
                                break;
                            }
                        default:
                            // Any other output type aborts the export; the writer is still
                            // disposed and finally still clears the exporter, but output written
                            // before this point is not removed.
                            throw new Exception("internal error : invalid output type.");
                    }

                    // The footer receives the project resource key, or an empty string when no
                    // document or resource exists.
                    exporter.WriteFooter(xmlWriter, GetWorkTagString(projectService));

                    xmlWriter.WriteFullEndElement(); // end of body
                    xmlWriter.WriteFullEndElement(); // end of html

                    // Pushes buffered XML to the underlying TextWriter before the using block
                    // ends.
                    xmlWriter.Flush();
                }
            }
            finally
            {
                exporter = null;
            }
        }

        /// <summary>
        /// For each sound set, writes a div with id "soundset" plus its position, holding an h2
        /// name and a "tableset" div of the enabled lists; the numbering matches the links from
        /// WriteSoundSetSeparator, since both start at 0 and walk SoundSets in enumeration order.
        /// </summary>
        private void WriteEachSoundSetList(XmlTextWriter xmlWriter,
            SoundProjectService projectService, SoundListOutput soundListOutput)
        {
            xmlWriter.WriteStartElement("div");
            xmlWriter.WriteAttributeString("id", "soundsetlist");

            int soundSetIndex = 0;
            // tableIndex is declared outside the sound-set loop so table ids stay unique across
            // sets: with two sets each showing Sounds and Groups, the first set gets display0 and
            // display1, the second display2 and display3.
            int tableIndex = 0;
            foreach (SoundSet soundSet in projectService.SoundSets)
            {
                xmlWriter.WriteStartElement("div");
                xmlWriter.WriteAttributeString("id", "soundset" + soundSetIndex);
                xmlWriter.WriteStartElement("h2");
                xmlWriter.WriteString(soundSet.Name);
                xmlWriter.WriteFullEndElement();

                xmlWriter.WriteStartElement("div");
                xmlWriter.WriteAttributeString("class", "tableset");
                foreach (ListOutput listOutput in soundListOutput.ListOutputs)
                {
                    // Lists switched off in the output settings are skipped and consume no table
                    // index.
                    if (!listOutput.IsOutput)
                    {
                        continue;
                    }

                    string name;
                    // Only the four constant names are recognised, compared with string ==, so
                    // case must match exactly; each branch passes the current soundSet to its list
                    // provider.
                    if ((name = listOutput.Name) == GroupListName)
                    {
                        WriteComponentList<Group>(xmlWriter,
                            new SoundSetGroupListInfoProvider(new SoundProjectReportTraits(), soundSet, listOutput),
                            new GroupInfoProvider(),
                            tableIndex);
                    }
                    else if (name == SoundSetBankListName)
                    {
                        WriteComponentList<SoundSetBank>(xmlWriter,
                            new SoundSetBankListInfoProvider(new SoundProjectReportTraits(), soundSet, listOutput),
                            new SoundSetBankInfoProvider(),
                            tableIndex);
                    }
                    else if (name == PlayerListName)
                    {
                        WriteComponentList<Player>(xmlWriter,
                            new SoundSetPlayerListInfoProvider(new SoundProjectReportTraits(), soundSet, listOutput),
                            new PlayerInfoProvider(),
                            tableIndex);
                    }
                    else if (name == SoundListName)
                    {
                        WriteComponentList<Sound>(xmlWriter,
                            new SoundSetSoundListInfoProvider(new SoundProjectReportTraits(), soundSet, listOutput),
                            new SoundInfoProvider(),
                            tableIndex);
                    }
                    else
                    {
                        // Unrecognised names are skipped without advancing tableIndex.
                        continue;
                    }

                    // The index advances for every recognised enabled list, even when
                    // WriteComponentList writes nothing for an empty list, so ids can have gaps:
                    // an empty Groups list at index 0 leaves the next table as display1.
                    tableIndex++;
                } // end of ListOutputs

                // WriteFullEndElement writes explicit closing tags, so an empty div is never
                // emitted in self-closing form.
                xmlWriter.WriteFullEndElement(); // end of div(tableset)
                xmlWriter.WriteFullEndElement(); // end of div(soundset####)
                soundSetIndex++;
            } // end of soundsets

            xmlWriter.WriteFullEndElement(); // end of div(soundsetlist)
        }

        /// <summary>
        /// Writes a paragraph such as "SoundSet : A | B | [Show All]" for sets A and B; each set
        /// link calls ShowSoundSet with that set's div id, and the last link calls ShowAllSoundSet.
        /// </summary>
        private void WriteSoundSetSeparator(XmlTextWriter xmlWriter, SoundProjectService projectService)
        {
            xmlWriter.WriteStartElement("p");
            xmlWriter.WriteString("SoundSet : ");

            int soundSetIndex = 0;
            foreach (SoundSet soundSet in projectService.SoundSets)
            {
                xmlWriter.WriteStartElement("a");
                // The href "#" keeps the anchor clickable while the onclick handler carries the
                // action.
                xmlWriter.WriteAttributeString("href", "#");
                xmlWriter.WriteAttributeString("onclick", "ShowSoundSet('soundset" + soundSetIndex + "')");
                xmlWriter.WriteString(soundSet.Name);
                xmlWriter.WriteFullEndElement();
                xmlWriter.WriteString(" | ");
                soundSetIndex++;
            }

            xmlWriter.WriteStartElement("a");
            xmlWriter.WriteAttributeString("href", "#");
            xmlWriter.WriteAttributeString("onclick", "ShowAllSoundSet()");
            xmlWriter.WriteString("[Show All]");
            xmlWriter.WriteFullEndElement();

            xmlWriter.WriteFullEndElement(); // end of p
        }

        /// <summary>
        /// Writes the enabled lists once for the whole project, in ListOutputs order, using
        /// project-level list providers; tableIndex follows the same skip and increment rules as in
        /// WriteEachSoundSetList.
        /// </summary>
        private void WriteEntireSoundProject(XmlTextWriter xmlWriter,
            SoundProjectService projectService, SoundListOutput soundListOutput)
        {
            int tableIndex = 0;
            foreach (ListOutput listOutput in soundListOutput.ListOutputs)
            {
                if (!listOutput.IsOutput)
                {
                    continue;
                }

                string name;
                if ((name = listOutput.Name) == GroupListName)
                {
                    WriteComponentList<Group>(xmlWriter,
                        new ProjectGroupListInfoProvider(new SoundProjectReportTraits(), projectService, listOutput),
                        new GroupInfoProvider(),
                        tableIndex);
                }
                else if (name == SoundSetBankListName)
                {
                    WriteComponentList<SoundSetBank>(xmlWriter,
                        new ProjectSoundSetBankListInfoProvider(new SoundProjectReportTraits(), projectService, listOutput),
                        new SoundSetBankInfoProvider(),
                        tableIndex);
                }
                else if (name == PlayerListName)
                {
                    WriteComponentList<Player>(xmlWriter,
                        new ProjectPlayerListInfoProvider(new SoundProjectReportTraits(), projectService, listOutput),
                        new PlayerInfoProvider(),
                        tableIndex);
                }
                else if (name == SoundListName)
                {
                    WriteComponentList<Sound>(xmlWriter,
                        new ProjectSoundListInfoProvider(new SoundProjectReportTraits(), projectService, listOutput),
                        new SoundInfoProvider(),
                        tableIndex);
                }
                else
                {
                    continue;
                }

                tableIndex++;
            } // end of ListOutputs
        }

        /// <summary>
        /// Writes an h3 with a show button and a div with id "display" plus tableIndex around the
        /// item table; the button gets the same prefix and index as the div id, e.g. "display" and
        /// "2" for div "display2".
        /// </summary>
        private void WriteComponentList<TComponent>(XmlTextWriter xmlWriter,
            IListInfoProvider<TComponent> listInfoProvider, IListItemInfoProvider<TComponent> itemInfoProvider, int tableIndex)
            where TComponent : Component
        {
            TComponent comp;

            // An empty item sequence writes nothing at all, not even the heading; a null first
            // item also ends here.
            if ((comp = listInfoProvider.Items.FirstOrDefault()) == null)
            {
                return;
            }

            xmlWriter.WriteStartElement("h3");
            exporter.WriteShowButton(xmlWriter, "display", tableIndex.ToString(), listInfoProvider.Caption);
            xmlWriter.WriteFullEndElement();

            xmlWriter.WriteStartElement("div");
            xmlWriter.WriteAttributeString("id", "display" + tableIndex.ToString());

            // Relies on the exporter field, so this method must only run inside Export.
            exporter.WriteItemList<TComponent>(xmlWriter, listInfoProvider, itemInfoProvider);

            xmlWriter.WriteFullEndElement(); // end of div
        }

        /// <summary>
        /// Returns the key of the project document's resource, or string.Empty when either the
        /// document or its resource is null.
        /// </summary>
        private string GetWorkTagString(SoundProjectService projectService)
        {
            if (projectService.ProjectDocument == null)
            {
                return string.Empty;
            }
            if (projectService.ProjectDocument.Resource == null)
            {
                return string.Empty;
            }
            return projectService.ProjectDocument.Resource.Key;
        }
    }

    /// <summary>
    /// Supplies per-cell text, enabled state and colour index for Group rows; column names map to
    /// formatters in a static dictionary shared by all instances.
    /// </summary>
    internal class GroupInfoProvider : IListItemInfoProvider<Group>
    {
        public delegate string GetTextHandler(Column column, int itemIndex, Group item);

        /// <summary>
        /// Filled once by the static constructor before first use; Dictionary.Add throws on a
        /// duplicate key, so each column name is registered exactly once.
        /// </summary>
        private static IDictionary<string, GetTextHandler> getTextHandlerDictionary =
            new Dictionary<string, GetTextHandler>();

        static GroupInfoProvider()
        {
            getTextHandlerDictionary.Add("Name", delegate(Column column, int itemIndex, Group item)
            {
                return item.Name;
            });

            getTextHandlerDictionary.Add("ItemIndex", delegate(Column column, int itemIndex, Group item)
            {
                // A negative index renders as "-": 4 gives "4", -1 gives "-".
                return itemIndex >= 0 ? itemIndex.ToString() : "-";
            });

            getTextHandlerDictionary.Add("Comment", delegate(Column column, int itemIndex, Group item)
            {
                return item.Comment;
            });
        }

        public bool IsEnabled(Group item)
        {
            return item.IsHierarchyEnabled;
        }

        public int GetColorIndex(Group item)
        {
            return item.ColorIndex;
        }

        public string GetText(Column column, int itemIndex, Group item)
        {
            // Looks up the formatter by column name; a name without a registered formatter makes
            // the Dictionary indexer throw KeyNotFoundException, so only Name, ItemIndex and
            // Comment columns work here.
            return getTextHandlerDictionary[column.Name](column, itemIndex, item);
        }
    }

    /// <summary>
    /// Follows the same pattern as GroupInfoProvider for Player rows, with an extra
    /// PlayerSoundLimit column.
    /// </summary>
    internal class PlayerInfoProvider : IListItemInfoProvider<Player>
    {
        public delegate string GetTextHandler(Column column, int itemIndex, Player item);

        private static IDictionary<string, GetTextHandler> getTextHandlerDictionary =
            new Dictionary<string, GetTextHandler>();

        static PlayerInfoProvider()
        {
            getTextHandlerDictionary.Add("Name", delegate(Column column, int itemIndex, Player item)
            {
                return item.Name;
            });

            getTextHandlerDictionary.Add("ItemIndex", delegate(Column column, int itemIndex, Player item)
            {
                return itemIndex >= 0 ? itemIndex.ToString() : "-";
            });

            getTextHandlerDictionary.Add("Comment", delegate(Column column, int itemIndex, Player item)
            {
                return item.Comment;
            });

            getTextHandlerDictionary.Add("PlayerSoundLimit", delegate(Column column, int itemIndex, Player item)
            {
                // SoundLimit is rendered with plain ToString, e.g. 8 becomes "8".
                return item.SoundLimit.ToString();
            });
        }

        public bool IsEnabled(Player item)
        {
            return item.IsHierarchyEnabled;
        }

        public int GetColorIndex(Player item)
        {
            return item.ColorIndex;
        }

        public string GetText(Column column, int itemIndex, Player item)
        {
            // Only Name, ItemIndex, Comment and PlayerSoundLimit are registered; any other column
            // name throws KeyNotFoundException.
            return getTextHandlerDictionary[column.Name](column, itemIndex, item);
        }
    }
}

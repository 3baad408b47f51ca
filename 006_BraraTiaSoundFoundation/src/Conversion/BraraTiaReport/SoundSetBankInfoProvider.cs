/*
 * Supplies per-column text, an enabled flag and a color index for sound set banks shown in a
 * report list. A static table maps column names to text handlers, and GetText dispatches on the
 * column's name. Only the index, name and comment columns have handlers.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    class SoundSetBankInfoProvider : IListItemInfoProvider<SoundSetBank>
    {
        #region Fields

        public delegate string GetTextHandler(Column column, int itemIndex, SoundSetBank item);

        private static readonly IDictionary<string, GetTextHandler> GetTextHandlers = new Dictionary<string, GetTextHandler>();

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once per type before first use, so every instance shares these three handlers.
        /// </summary>
        static SoundSetBankInfoProvider()
        {
            GetTextHandlers.Add(SoundProjectReportTraits.ColumnName.ItemIndex, OnGetTextBankIndex);
            GetTextHandlers.Add(SoundProjectReportTraits.ColumnName.Name     , OnGetTextName);
            GetTextHandlers.Add(SoundProjectReportTraits.ColumnName.Comment  , OnGetTextComment);
        }

        #endregion

        #region Implementation Of IListItemInfoProvider<SoundSetBank>

        public bool IsEnabled(SoundSetBank item)
        {
            return item.IsHierarchyEnabled;
        }

        public int GetColorIndex(SoundSetBank item)
        {
            return item.ColorIndex;
        }

        public string GetText(Column column, int itemIndex, SoundSetBank item)
        {
            // A column with no registered handler makes the Dictionary indexer throw
            // KeyNotFoundException.
            return GetTextHandlers[column.Name](column, itemIndex, item);
        }

        #endregion

        #region Static Methods

        private static string OnGetTextComment(Column column, int itemIndex, SoundSetBank item)
        {
            return item.Comment;
        }

        private static string OnGetTextBankIndex(Column column, int itemIndex, SoundSetBank item)
        {
            // Indices of zero or below print as a dash: itemIndex 0 gives "-", and itemIndex 3
            // gives "3".
            return itemIndex > 0 ?  itemIndex.ToString() : "-";
        }

        private static string OnGetTextName(Column column, int itemIndex, SoundSetBank item)
        {
            return item.Name;
        }

        #endregion
    }
}

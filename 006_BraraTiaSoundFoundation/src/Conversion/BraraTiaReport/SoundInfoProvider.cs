/*
 * Turns a project sound into report cells: a static table maps each column name to a handler that
 * formats one field, and GetText picks the handler by the column's name. IsEnabled and
 * GetColorIndex pass the sound's hierarchy-enabled flag and color index straight through. The
 * table is built once, when the type is first used, and is shared by every instance.
 */
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    internal class SoundInfoProvider : IListItemInfoProvider<Projects.Sound>
    {
        /// <summary>
        /// Keys must match Column.Name exactly; the dictionary uses the default string comparer, so
        /// the lookup is case-sensitive.
        /// </summary>
        private static IDictionary<string, GetTextHandler> s_getTextHandlerMap = new Dictionary<string, GetTextHandler>();

        /// <summary>
        /// Add throws on a duplicate key, so each column name may be registered only once here or
        /// type initialization fails.
        /// </summary>
        static SoundInfoProvider()
        {
            // 列名ごとのテキスト取得ハンドラを設定しています。
            s_getTextHandlerMap.Add("ItemIndex", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                // A negative index prints as a dash: -1 gives "-", while 3 gives "3".
                return (0 <= itemIndex) ? itemIndex.ToString() : "-";
            });
            s_getTextHandlerMap.Add("ItemType", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                // Subtypes are tested in this order, and any other Sound subclass prints as
                // Unknown.
                if (item is Projects.SequenceSound)
                {
                    return "Sequence";
                }
                else if (item is Projects.WaveSound)
                {
                    return "Wave";
                }
                else if (item is Projects.StreamSound)
                {
                    return "Stream";
                }

                return "Unknown";
            });
            s_getTextHandlerMap.Add("FileName", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                // Only the last path segment is kept, so a FilePath of dir/sub/a.wav prints as
                // a.wav.
                return Path.GetFileName(item.FilePath);
            });
            s_getTextHandlerMap.Add("Name", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                return item.Name;
            });
            s_getTextHandlerMap.Add("ActorPlayer", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                return item.ActorPlayer.ToString();
            });
            s_getTextHandlerMap.Add("PlayerPriority", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                return item.PlayerPriority.ToString();
            });
            s_getTextHandlerMap.Add("PlayerReference", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                return item.PlayerReference;
            });
            s_getTextHandlerMap.Add("Volume", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                return item.Volume.ToString();
            });
            s_getTextHandlerMap.Add("Comment", delegate(Column column, int itemIndex, Projects.Sound item)
            {
                return item.Comment;
            });
        }

        //--------------------------------------------------
        //
        // IListItemInfoProvider
        //
        //--------------------------------------------------
        #region IListItemInfoProvider

        public bool IsEnabled(Projects.Sound item)
        {
            return (item.IsHierarchyEnabled);
        }

        public int GetColorIndex(Projects.Sound item)
        {
            return (item.ColorIndex);
        }

        public string GetText(Column column, int itemIndex, Projects.Sound item)
        {
            // A column whose name has no entry in the table makes the dictionary indexer throw
            // KeyNotFoundException instead of returning empty text.
            return s_getTextHandlerMap[column.Name](column, itemIndex, item);
        }

        #endregion

        //--------------------------------------------------
        //
        // デリゲート
        //
        //--------------------------------------------------
        #region デリゲート

        public delegate string GetTextHandler(Column column, int itemIndex, Projects.Sound item);

        #endregion
    }
}

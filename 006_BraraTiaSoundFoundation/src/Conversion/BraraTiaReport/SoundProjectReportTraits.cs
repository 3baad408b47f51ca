/*
 * Defines the column set for sound project reports. Each column name is a string constant in
 * ColumnName, and the InitializeColumns override registers one Column per constant, keyed by that
 * same string. Code that holds a Column can then find per-column behavior by its name, as the item
 * info providers do with these constants.
 */
namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    public class SoundProjectReportTraits : ReportTraits
    {
        #region Initializer

        /// <summary>
        /// Adds all ten columns, each keyed and named by the same ColumnName constant, with a text
        /// label and a number or string sort type. IDictionary.Add rejects a key that is already
        /// present, so the dictionary must not hold any of these names beforehand.
        /// </summary>
        protected override void InitializeColumns(System.Collections.Generic.IDictionary<string, Column> columns)
        {
            columns.Add(ColumnName.ActorPlayer      , new Column(ColumnName.ActorPlayer      , "Actor Player"  , ColumnSortType.Number));
            columns.Add(ColumnName.Comment          , new Column(ColumnName.Comment          , "Comment"       , ColumnSortType.String));
            columns.Add(ColumnName.FileName         , new Column(ColumnName.FileName         , "File Name"     , ColumnSortType.String));
            columns.Add(ColumnName.ItemIndex        , new Column(ColumnName.ItemIndex        , "Index"         , ColumnSortType.Number));
            columns.Add(ColumnName.ItemType         , new Column(ColumnName.ItemType         , "Type"          , ColumnSortType.String));
            columns.Add(ColumnName.Name             , new Column(ColumnName.Name             , "Name"          , ColumnSortType.String));
            columns.Add(ColumnName.PlayerPriority   , new Column(ColumnName.PlayerPriority   , "Player Priority", ColumnSortType.Number));
            columns.Add(ColumnName.PlayerReference  , new Column(ColumnName.PlayerReference  , "Player"        , ColumnSortType.String));
            columns.Add(ColumnName.PlayerSoundLimit , new Column(ColumnName.PlayerSoundLimit , "Sound Limit"   , ColumnSortType.Number));
            columns.Add(ColumnName.Volume           , new Column(ColumnName.Volume           , "Volume"        , ColumnSortType.Number));
        }

        #endregion

        #region Nested Type

        /// <summary>
        /// These keys are shared by InitializeColumns and the item info providers. Because both
        /// sides refer to the constants rather than literals, a column's dictionary key and its
        /// Name always stay equal.
        /// </summary>
        public static class ColumnName
        {
            #region Constants

            public const string ActorPlayer         = "ActorPlayer";
            public const string Comment             = "Comment";
            public const string FileName            = "FileName";
            public const string ItemIndex           = "ItemIndex";
            public const string ItemType            = "ItemType";
            public const string Name                = "Name";
            public const string PlayerPriority      = "PlayerPriority";
            public const string PlayerReference     = "PlayerReference";
            public const string PlayerSoundLimit    = "PlayerSoundLimit";
            public const string Volume              = "Volume";

            #endregion
        }
    }

    #endregion
}

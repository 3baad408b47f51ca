using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaReport
{
    /// <summary>How a column is sorted when its header is clicked.</summary>
    public enum ColumnSortType { String, Number }

    /// <summary>A column of a report table: the name its providers look it up by, and its header text.</summary>
    public class Column
    {
        public Column(string name, string text, ColumnSortType sortType)
        {
            this.Name = name;
            this.Text = text;
            this.SortType = sortType;
        }

        public string Name { get; private set; }

        public string Text { get; private set; }

        public ColumnSortType SortType { get; private set; }
    }

    /// <summary>The columns a report knows, by name.</summary>
    public abstract class ReportTraits
    {
        private readonly Dictionary<string, Column> columns = new Dictionary<string, Column>();

        protected ReportTraits()
        {
            this.InitializeColumns(this.columns);
        }

        public IDictionary<string, Column> Columns { get { return this.columns; } }

        protected abstract void InitializeColumns(IDictionary<string, Column> columns);
    }

    /// <summary>The rows and columns of one report table.</summary>
    public interface IListInfoProvider<TItem>
    {
        string Caption { get; }

        IEnumerable<TItem> Items { get; }

        IEnumerable<Column> Columns { get; }
    }

    /// <summary>The cells of one row.</summary>
    public interface IListItemInfoProvider<TItem>
    {
        bool IsEnabled(TItem item);

        int GetColorIndex(TItem item);

        string GetText(Column column, int itemIndex, TItem item);
    }

    /// <summary>
    /// A table whose columns are the list output's columns marked for output, in the list output's
    /// order; names the traits do not know are skipped.
    /// </summary>
    public abstract class ListInfoProvider<TItem> : IListInfoProvider<TItem>
    {
        private readonly ReportTraits traits;
        private readonly ListOutput listOutput;

        protected ListInfoProvider(ReportTraits traits, ListOutput listOutput)
        {
            this.traits = traits;
            this.listOutput = listOutput;
        }

        public abstract string Caption { get; }

        public abstract IEnumerable<TItem> Items { get; }

        public IEnumerable<Column> Columns
        {
            get
            {
                return this.listOutput.ColumnOutputs
                    .Where(output => output.IsOutput && this.traits.Columns.ContainsKey(output.Name))
                    .Select(output => this.traits.Columns[output.Name]);
            }
        }
    }

    /// <summary>
    /// Writes the common parts of an HTML report: head with the report style and script, title,
    /// show/hide buttons, item tables (sortable by header, rows classed by color and enabled state)
    /// and the footer.
    /// </summary>
    public class HtmlReportExporter
    {
        public string Title { get; set; }

        public string Generator { get; set; }

        public void WriteHtmlHeader(XmlWriter writer)
        {
            writer.WriteStartElement("head");
            writer.WriteStartElement("meta");
            writer.WriteAttributeString("http-equiv", "Content-Type");
            writer.WriteAttributeString("content", "text/html; charset=utf-8");
            writer.WriteEndElement();
            writer.WriteStartElement("meta");
            writer.WriteAttributeString("name", "generator");
            writer.WriteAttributeString("content", this.Generator ?? string.Empty);
            writer.WriteEndElement();
            writer.WriteElementString("title", this.Title ?? string.Empty);
            writer.WriteStartElement("style");
            writer.WriteAttributeString("type", "text/css");
            writer.WriteString(FileResource.HtmlReportCss ?? string.Empty);
            writer.WriteFullEndElement();
            writer.WriteStartElement("script");
            writer.WriteAttributeString("type", "text/javascript");
            writer.WriteString(FileResource.HtmlReportJScript ?? string.Empty);
            writer.WriteFullEndElement();
            writer.WriteFullEndElement();
        }

        public void WriteTitle(XmlWriter writer)
        {
            writer.WriteElementString("h1", this.Title ?? string.Empty);
        }

        /// <summary>Writes a link that shows or hides the element with the id prefix + index.</summary>
        public void WriteShowButton(XmlWriter writer, string idPrefix, string index, string caption)
        {
            writer.WriteStartElement("a");
            writer.WriteAttributeString("href", "#");
            writer.WriteAttributeString("onclick", "ShowHide('" + idPrefix + index + "'); return false;");
            writer.WriteString(caption);
            writer.WriteFullEndElement();
        }

        /// <summary>Writes one row per item; the item index is its position in the list.</summary>
        public void WriteItemList<TItem>(XmlWriter writer, IListInfoProvider<TItem> listInfoProvider, IListItemInfoProvider<TItem> itemInfoProvider)
        {
            Column[] columns = listInfoProvider.Columns.ToArray();

            writer.WriteStartElement("table");
            writer.WriteAttributeString("class", "list");
            writer.WriteStartElement("thead");
            writer.WriteStartElement("tr");
            for (int i = 0; i < columns.Length; i++)
            {
                writer.WriteStartElement("th");
                writer.WriteAttributeString("onclick", "SortTable(this, " + i + ", " + (columns[i].SortType == ColumnSortType.Number ? "true" : "false") + ")");
                writer.WriteString(columns[i].Text);
                writer.WriteFullEndElement();
            }
            writer.WriteFullEndElement();
            writer.WriteFullEndElement();

            writer.WriteStartElement("tbody");
            int itemIndex = 0;
            foreach (TItem item in listInfoProvider.Items)
            {
                writer.WriteStartElement("tr");
                writer.WriteAttributeString("class", "color" + itemInfoProvider.GetColorIndex(item) + (itemInfoProvider.IsEnabled(item) ? string.Empty : " disabled"));
                foreach (Column column in columns)
                {
                    writer.WriteStartElement("td");
                    writer.WriteString(itemInfoProvider.GetText(column, itemIndex, item) ?? string.Empty);
                    writer.WriteFullEndElement();
                }
                writer.WriteFullEndElement();
                itemIndex++;
            }
            writer.WriteFullEndElement();
            writer.WriteFullEndElement();
        }

        public void WriteFooter(XmlWriter writer, string workTag)
        {
            writer.WriteStartElement("hr");
            writer.WriteEndElement();
            writer.WriteStartElement("p");
            writer.WriteAttributeString("class", "footer");
            writer.WriteString((this.Generator ?? string.Empty) + (string.IsNullOrEmpty(workTag) ? string.Empty : " : " + workTag));
            writer.WriteFullEndElement();
        }
    }
}

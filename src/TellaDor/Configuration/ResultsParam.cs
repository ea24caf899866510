using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TellaDor.Services;

namespace TellaDor.Configuration
{
    /// <summary>
    /// One row of a results parameter (ResultsParameters.xml): its id, texts, the value shown, its
    /// icons and the category of the results screen it belongs to.
    /// </summary>
    [Serializable]
    public class ResultsParamValue
    {
        [XmlAttribute] public string ID { get; set; }
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string Value { get; set; }
        [XmlAttribute] public string ShowValueAs { get; set; }
        [XmlAttribute] public string Icon { get; set; }
        [XmlAttribute] public string MiniIcon { get; set; }
        [XmlAttribute] public string Atlas { get; set; }
        [XmlAttribute] public string Category { get; set; }

        public ResultsParamValue()
        {
        }

        public ResultsParamValue(string id, string title, string description, string value, string icon, string miniIcon, string atlas, string category)
        {
            ID = id;
            Title = title;
            Description = description;
            Value = value;
            Icon = icon;
            MiniIcon = miniIcon;
            Atlas = atlas;
            Category = category;
        }

        /// <summary>
        /// A copy whose title and description are the localized texts of their keys.
        /// </summary>
        public ResultsParamValue CloneLocalized(ILocalizationService localization)
        {
            ResultsParamValue copy = (ResultsParamValue)MemberwiseClone();
            if (!string.IsNullOrEmpty(Title))
            {
                copy.Title = localization.Get(Title);
            }
            if (!string.IsNullOrEmpty(Description))
            {
                copy.Description = localization.Get(Description);
            }
            return copy;
        }

        public override string ToString()
        {
            return string.Format("[ResultsParamValue: ID={0}, Title={1}, Value={2}, Category={3}]", ID, Title, Value, Category);
        }
    }

    /// <summary>
    /// A results parameter (a group of the results screen): key and value, texts, icon, and its
    /// rows; OriginalValues keeps the rows as loaded so an exercise's results can be reset.
    /// </summary>
    [Serializable]
    public class ResultsParam : BaseParam
    {
        [XmlAttribute] public string Title { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public string Icon { get; set; }
        [XmlAttribute] public string Category { get; set; }
        /// <summary>
        /// HTML colour of the row's title.
        /// </summary>
        [XmlAttribute] public string Color { get; set; }

        [XmlArrayItem]
        public ResultsParamValue[] Values { get; set; } = new ResultsParamValue[0];

        [XmlIgnore]
        public ResultsParamValue[] OriginalValues { get; set; }

        public ResultsParam()
        {
        }

        public ResultsParam(string key, string value, string title, string description) : base(key, value)
        {
            Title = title;
            Description = description;
        }

        /// <summary>
        /// The row with the id among the rows as loaded (once saved; the results screen replaces Values with an
        /// exercise's rows), or null.
        /// </summary>
        public ResultsParamValue GetValue(string id)
        {
            ResultsParamValue[] rows = OriginalValues ?? Values;
            return rows == null ? null : rows.FirstOrDefault(v => v.ID == id);
        }

        /// <summary>
        /// The description (a locution key) of the row with the id, or null.
        /// </summary>
        public string GetDescriptionById(string id)
        {
            ResultsParamValue row = GetValue(id);
            return row == null ? null : row.Description;
        }

        /// <summary>
        /// Removes every row.
        /// </summary>
        public void ClearValues()
        {
            Values = new ResultsParamValue[0];
        }

        /// <summary>
        /// Appends a row.
        /// </summary>
        public void AddValue(string id, string title, string description, string value, string icon, string miniIcon, string atlas, string category)
        {
            List<ResultsParamValue> values = Values == null ? new List<ResultsParamValue>() : Values.ToList();
            values.Add(new ResultsParamValue(id, title, description, value, icon, miniIcon, atlas, category));
            Values = values.ToArray();
        }
    }
}

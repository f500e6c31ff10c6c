using System;
using System.ComponentModel;
using ILStandardLIB;

namespace EvroLia
{
    /// <summary>
    /// A description attribute that allows you to localize the description text.
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        readonly string propName;

        readonly Type m_Type;

        readonly string m_Categ = null;

        /// <summary>
        /// The constructor.
        /// </summary>
        public LocalizedDescriptionAttribute(Type aType, string propName)
        {
            // With this constructor the category stays null, so the type name is used.
            this.m_Type = aType;
            this.propName = propName;
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        public LocalizedDescriptionAttribute(string categ, string propName)
        {
            this.m_Categ = categ;
            this.propName = propName;
        }

        /// <summary>
        /// Get the description.
        /// </summary>
        public override string Description
        {
            get
            {
                // Builds a filter on the resource rows: the category prefix is the explicit
                // category when given, otherwise the declaring type's name. Values are inserted as
                // text, so a quote in either breaks the filter.
                string sql = string.Format("Categ like '{0}%' and Name = '{1}.Description'", m_Categ == null ? m_Type.Name : m_Categ, propName);
                // The lookup runs on every read of Description, so the text follows the current
                // resource table.
                return ilStandardLIB.RsrcMngr.rsrcGetFromRow(sql);
            }
        }

    }
}

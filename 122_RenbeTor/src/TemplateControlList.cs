/*
 * Holds a template's controls in load order and exposes them by position, by numeric id and
 * through enumeration. UpdateInternalLinks pushes the owner template to the list and to every
 * control.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace RenbeTor
{
    /// <summary>
    /// Список контрольных соотношений в шаблоне.
    /// </summary>
    public class TemplateControlList : IEnumerable<TemplateControl>
    {
        [XmlIgnore]
        public Template OwnerTemplate { get; set; }

        #region Data

        private List<TemplateControl> _controls = new List<TemplateControl>();

        #endregion
        #region Methods

        public int Count
        {
            get { return _controls.Count; }
        }

        public TemplateControl this[int index]
        {
            get { return _controls[index]; }
        }

        [System.Obsolete("Use GetByCode instead")]
        public TemplateControl this[string id]
        {
            // Parses the id with the invariant culture. Any failure, including a non-numeric id,
            // yields null instead of an exception.
            get
            {
                try
                {
                    return GetById(int.Parse(id, CultureInfo.InvariantCulture)); 
                }
                catch
                {
                    return null;
                }
            }
        }

        public IEnumerator<TemplateControl> GetEnumerator()
        {
            return _controls.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _controls.GetEnumerator();
        }

        /// <summary>
        /// XmlSerializer fills enumerable collections through a public Add method; anything that is
        /// not a TemplateControl is silently ignored.
        /// </summary>
        public void Add(object obj)
        {
            if (!(obj is TemplateControl))
                return;
            _controls.Add((TemplateControl)obj);
        }

        #endregion

        /// <summary>
        /// Linear search that returns the first control with the id, or null when none matches.
        /// </summary>
        public TemplateControl GetById(int id)
        {
            foreach (TemplateControl control in this)
            {
                if (control.Id == id) return control;
            }
            return null;
        }

        #region UpdateInternalLinks

        internal void UpdateInternalLinks(Template template)
        {
            OwnerTemplate = template;
            foreach (TemplateControl control in this)
                control.UpdateInternalLinks(template);
        }


        #endregion

    }
}

/*
 * Process-wide singleton holding the dictionary services that templates use. The providers are
 * static properties, set through chainable instance setters on Instanse, and each setter rejects
 * null with ArgumentNullException. Constructing the single instance installs
 * DefaultDictionaryQueryProvider, so a query provider exists before any setter runs;
 * DictionaryLoader stays null until SetDictionaryLoader is called.
 */
using System;

namespace RenbeTor
{
    public class TemplateConfiguration
    {
        internal static IDictionaryLoader DictionaryLoader { get; private set; }

        internal static IDictionaryQueryProvider DictionaryQueryProvider { get; private set; }

        public static TemplateConfiguration Instanse { get { return s_configuration; } }

        static TemplateConfiguration s_configuration = new TemplateConfiguration();

        private TemplateConfiguration()
        {
            DictionaryQueryProvider = new DefaultDictionaryQueryProvider();
        }

        /// <summary>
        /// Returns this so calls chain, e.g.
        /// Instanse.SetDictionaryLoader(a).SetDictionaryQueryProvider(b).
        /// </summary>
        public TemplateConfiguration SetDictionaryLoader(IDictionaryLoader dictLoader)
        {
            if (dictLoader == null) throw new ArgumentNullException("dictLoader");
            DictionaryLoader = dictLoader;
            return this;
        }

        public TemplateConfiguration SetDictionaryQueryProvider(IDictionaryQueryProvider provider)
        {
            if (provider == null) throw new ArgumentNullException("provider");
            DictionaryQueryProvider = provider;
            return this;
        }
        
    }
}

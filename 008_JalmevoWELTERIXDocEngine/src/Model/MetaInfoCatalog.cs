using System.Xml.Serialization;

namespace Jalmevo.WELTERIX.DocEngine.Model {
	
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public partial class MetaInfoCatalog {
		
		private MetaInfo[] metaInfoField;
		
		/// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MetaInfo")]
		public MetaInfo[] MetaInfo {
			get {
				return this.metaInfoField;
			}
			set {
				this.metaInfoField = value;
			}
		}
	}
}

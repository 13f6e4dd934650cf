namespace Jalmevo.WELTERIX.DocEngine.Model {
	
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	public partial class MetaInfo {
		
		private string metaInfoNameField;
		
		private string fileNameField;
		
		/// <remarks/>
		public string MetaInfoName {
			get {
				return this.metaInfoNameField;
			}
			set {
				this.metaInfoNameField = value;
			}
		}
		
		/// <remarks/>
		public string FileName {
			get {
				return this.fileNameField;
			}
			set {
				this.fileNameField = value;
			}
		}
	}
}

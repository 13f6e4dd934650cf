using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public partial class documents {
    
    private documentsDocument[] documentField;
    
    [System.Xml.Serialization.XmlElementAttribute("document", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public documentsDocument[] document {
        get {
            return this.documentField;
        }
        set {
            this.documentField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class documentsDocument {
    
    private documentsDocumentFilename[] filenameField;
    
    private string kndField;
    
    private string versionField;
    
    [System.Xml.Serialization.XmlElementAttribute("filename", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public documentsDocumentFilename[] filename {
        get {
            return this.filenameField;
        }
        set {
            this.filenameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string knd {
        get {
            return this.kndField;
        }
        set {
            this.kndField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public partial class documentsDocumentFilename {
    
    private documentsDocumentFilenameType typeField;
    
    private string valueField;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public documentsDocumentFilenameType type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public enum documentsDocumentFilenameType {
    
    prefix,
    
    regex,
}

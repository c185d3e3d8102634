namespace calleNo.My {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "10.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    internal static class MyProject {
        
        private static readonly MyApplication m_Application = new MyApplication();
        
        internal static MyApplication Application {
            get {
                return m_Application;
            }
        }
    }
}

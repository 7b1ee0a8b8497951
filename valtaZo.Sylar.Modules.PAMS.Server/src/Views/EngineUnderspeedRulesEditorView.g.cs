#pragma warning disable 1591

namespace valtaZo.Sylar.Modules.PAMS.Server.Views {
    
    
    /// <summary>
    /// EngineUnderspeedRulesEditorView
    /// </summary>
    internal partial class EngineUnderspeedRulesEditorView : System.Windows.Controls.UserControl, valtaZo.Sylar.Infrastructure.IProvideHeader, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        #line 20 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
        internal System.Windows.Controls.Grid _layoutRoot;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
        internal System.Windows.Controls.DataGrid _rulesDataGrid;
        
        #line default
        #line hidden
        
        
        #line 297 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
        internal System.Windows.Controls.CheckBox _showDisabledItemsCheckBox;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/valtaZo.Sylar.Modules.PAMS.Server;component/views/masterdataeditors/engineunder" +
                    "speedrules/engineunderspeedruleseditorview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 10:
            this._layoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 11:
            this._rulesDataGrid = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 12:
            this._showDisabledItemsCheckBox = ((System.Windows.Controls.CheckBox)(target));
            
            #line 297 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            this._showDisabledItemsCheckBox.Click += new System.Windows.RoutedEventHandler(this._showDisabledItemsCheckBox_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            
            #line 39 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TextBlock)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            case 2:
            
            #line 62 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.ComboBox)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this._device1ComboBox_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 62 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.ComboBox)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            case 3:
            
            #line 76 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TextBlock)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            case 4:
            
            #line 99 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.ComboBox)(target)).SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this._deviceType1ComboBox_SelectionChanged);
            
            #line default
            #line hidden
            
            #line 99 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.ComboBox)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            case 5:
            
            #line 113 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TextBlock)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            case 6:
            
            #line 130 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TextBlock)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            case 7:
            
            #line 159 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TreeView)(target)).SelectedItemChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this._geofenceDropDownTreeView_SelectedItemChanged);
            
            #line default
            #line hidden
            
            #line 159 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TreeView)(target)).Loaded += new System.Windows.RoutedEventHandler(this._geofenceDropDownTreeView_Loaded);
            
            #line default
            #line hidden
            break;
            case 8:
            
            #line 172 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TextBlock)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            case 9:
            
            #line 178 "..\..\..\..\..\valtaZo.Sylar.Modules.PAMS.Server\Views\MasterDataEditors\EngineUnderspeedRules\EngineUnderspeedRulesEditorView.xaml"
            ((System.Windows.Controls.TextBlock)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.Rule_KeyDown);
            
            #line default
            #line hidden
            break;
            }
        }
    }
}

#pragma warning restore 1591

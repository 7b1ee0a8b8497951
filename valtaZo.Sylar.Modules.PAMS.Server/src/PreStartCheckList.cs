/*
 * Models a pre-start check list: messages for a pass and for low, high and urgent severity
 * failures, a defect policy number, and an observable list of PreStartCheck items. Any change to
 * that list marks the owner IsChanged through a handler wired in the constructor. The list itself
 * reports no data errors. Each PreStartCheck reports an error only for an empty Name, found by
 * walking its public properties through reflection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class PreStartCheckList : ListEntityBase, IDataErrorInfo {
    /// <summary>
    /// Get-only and created once per instance, so the handler attached in the constructor always
    /// watches the list in use.
    /// </summary>
    public ObservableCollection<PreStartCheck> PreStartChecks { get; } = new ObservableCollection<PreStartCheck>();

    public PreStartCheckList() {
      PreStartChecks.CollectionChanged += _prestartchecks_CollectionChanged;
    }

    /// <summary>
    /// Fires for add, remove, replace, move and clear alike, so any list edit sets IsChanged.
    /// </summary>
    private void _prestartchecks_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
      IsChanged = true;
    }


    #region Overrides
    /// <summary>
    /// Scalar properties go through the target's setters and raise notifications there.
    /// </summary>
    public override void CopyTo(object target) {
      PreStartCheckList plist = target as PreStartCheckList;
      plist.PassMessage = _passMessage;
      plist.LowSeverityFailureMessage = _lowSeverityFailureMessage;
      plist.HighSeverityFailureMessage = _highSeverityFailureMessage;
      plist.UrgentSeverityFailureMessage = _urgentSeverityFailureMessage;
      plist.DefectPolicy = _defectPolicy;

      // Clear and each Add raise CollectionChanged on the target, so its IsChanged is set during
      // the copy, before base.CopyTo runs.
      plist.PreStartChecks.Clear();

      // Items are added as the same PreStartCheck objects, so both lists share them and an edit to
      // one item shows in both.
      foreach (PreStartCheck c in PreStartChecks) {
        plist.PreStartChecks.Add(c);
      }
      base.CopyTo(plist);
    }
    #endregion

    #region Properties
    public string PassMessage {
      get { return _passMessage; }
      set {
        if (value != _passMessage) {
          _passMessage = value;
          OnPropertyChanged(new PropertyChangedEventArgs("PassMessage"));
        }
      }
    }

    public string LowSeverityFailureMessage {
      get { return _lowSeverityFailureMessage; }
      set {
        if (value != _lowSeverityFailureMessage) {
          _lowSeverityFailureMessage = value;
          OnPropertyChanged(new PropertyChangedEventArgs("LowSeverityFailureMessage"));
        }
      }
    }

    public string HighSeverityFailureMessage {
      get { return _highSeverityFailureMessage; }
      set {
        if (value != _highSeverityFailureMessage) {
          _highSeverityFailureMessage = value;
          OnPropertyChanged(new PropertyChangedEventArgs("HighSeverityFailureMessage"));
        }
      }
    }

    public string UrgentSeverityFailureMessage {
      get { return _urgentSeverityFailureMessage; }
      set {
        if (value != _urgentSeverityFailureMessage) {
          _urgentSeverityFailureMessage = value;
          OnPropertyChanged(new PropertyChangedEventArgs("UrgentSeverityFailureMessage"));
        }
      }
    }

    /// <summary>
    /// Any int is accepted; no range is checked here.
    /// </summary>
    public int DefectPolicy {
      get { return _defectPolicy; }
      set {
        if (value != _defectPolicy) {
          _defectPolicy = value;
          OnPropertyChanged(new PropertyChangedEventArgs("DefectPolicy"));
        }
      }
    }
    #endregion

    #region Implementation of IDataErrorInfo
    /// <summary>
    /// Always empty, and the indexer below is too, so the list never reports an error.
    /// </summary>
    public string Error {
      get { return string.Empty; }
    }

    public string this[string columnName] {
      get { return string.Empty; }
    }
    #endregion

    #region Locals
    private string _passMessage;
    private string _lowSeverityFailureMessage;
    private string _highSeverityFailureMessage;
    private string _urgentSeverityFailureMessage;
    private int _defectPolicy;
    #endregion
  }

  public class PreStartCheck : ListEntityBase, IDataErrorInfo {
    #region Overrides
    /// <summary>
    /// Writes the fields directly and bypasses the setters, so the target raises no PropertyChanged
    /// for these four values.
    /// </summary>
    public override void CopyTo(object target) {
      (target as PreStartCheck)._description = _description;
      (target as PreStartCheck)._severity = _severity;
      (target as PreStartCheck)._subsystem = _subsystem;
      (target as PreStartCheck)._defect = _defect;
      base.CopyTo(target);
    }
    #endregion

    #region Properties
    public string Description {
      get { return _description; }
      set {
        if (value != _description) {
          _description = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Description"));
        }
      }
    }

    /// <summary>
    /// Any byte from 0 to 255 is accepted.
    /// </summary>
    public byte Severity {
      get { return _severity; }
      set {
        if (value != _severity) {
          _severity = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Severity"));
        }
      }
    }

    public string Subsystem {
      get { return _subsystem; }
      set {
        if (value != _subsystem) {
          _subsystem = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Subsystem"));
        }
      }
    }

    public PredefinedDefect Defect {
      get { return _defect; }
      set {
        if (value != _defect) {
          _defect = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Defect"));
        }
      }
    }
    #endregion

    #region Implementation of IDataErrorInfo
    /// <summary>
    /// Asks the indexer about every public property name and returns the first non-empty message;
    /// only Name is checked, so that is the sole possible error.
    /// </summary>
    public string Error {
      get {
        foreach (PropertyInfo p in GetType().GetProperties()) {
          string s = this[p.Name];
          if (!String.IsNullOrEmpty(s)) return s;
        }
        return String.Empty;
      }
    }

    public string this[string columnName] {
      get {
        // A null or empty Name fails; every other column passes.
        if (columnName == "Name" && String.IsNullOrEmpty(Name)) return "Module name cannot be empty";
        return String.Empty;
      }
    }
    #endregion

    #region Locals
    /// <summary>
    /// Description and Subsystem start empty, not null.
    /// </summary>
    private string _description = string.Empty;
    private byte _severity;
    private string _subsystem = string.Empty;
    private PredefinedDefect _defect;
    #endregion
  }
}

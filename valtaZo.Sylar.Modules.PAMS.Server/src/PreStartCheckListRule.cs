/*
 * Assigns pre-start check lists to a device and device type: a main list, an alternative list, a
 * policy number, and flags for skipping the check or marking it not required. Through
 * IDataErrorInfo it rejects a disabled device and a missing or disabled main list; every other
 * property passes. Error walks all public properties through reflection and returns the first
 * message found.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class PreStartCheckListRule : ListEntityBase, IDataErrorInfo {
    #region Overrides
    /// <summary>
    /// Writes the fields directly, so the target raises no PropertyChanged, and both check lists
    /// are shared by reference with the target.
    /// </summary>
    public override void CopyTo(object target) {
      (target as PreStartCheckListRule)._device = _device;
      (target as PreStartCheckListRule)._deviceType = _deviceType;
      (target as PreStartCheckListRule)._preStartCheckList = _preStartCheckList;
      (target as PreStartCheckListRule)._alternativePreStartCheckList = _alternativePreStartCheckList;
      (target as PreStartCheckListRule)._policy = _policy;
      (target as PreStartCheckListRule)._allowSkip = _allowSkip;
      (target as PreStartCheckListRule)._allowNotRequired = _allowNotRequired;
      base.CopyTo(target);
    }
    #endregion

    #region Properties
    public Device Device {
      get { return _device; }
      set {
        if (value != _device) {
          _device = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Device"));
        }
      }
    }

    public DeviceType DeviceType {
      get { return _deviceType; }
      set {
        if (value != _deviceType) {
          _deviceType = value;
          OnPropertyChanged(new PropertyChangedEventArgs("DeviceType"));
        }
      }
    }

    public PreStartCheckList PreStartCheckList {
      get { return _preStartCheckList; }
      set {
        if (value != _preStartCheckList) {
          _preStartCheckList = value;
          OnPropertyChanged(new PropertyChangedEventArgs("PreStartCheckList"));
        }
      }
    }

    public PreStartCheckList AlternativePreStartCheckList {
      get { return _alternativePreStartCheckList; }
      set {
        if (value != _alternativePreStartCheckList) {
          _alternativePreStartCheckList = value;
          OnPropertyChanged(new PropertyChangedEventArgs("AlternativePreStartCheckList"));
        }
      }
    }

    /// <summary>
    /// Any int is stored; the value is not checked here.
    /// </summary>
    public int Policy {
      get { return _policy; }
      set {
        if (value != _policy) {
          _policy = value;
          OnPropertyChanged(new PropertyChangedEventArgs("Policy"));
        }
      }
    }

    public bool AllowSkip {
      get { return _allowSkip; }
      set {
        if (value != _allowSkip) {
          _allowSkip = value;
          OnPropertyChanged(new PropertyChangedEventArgs("AllowSkip"));
        }
      }
    }

    public bool AllowNotRequired {
      get { return _allowNotRequired; }
      set {
        if (value != _allowNotRequired) {
          _allowNotRequired = value;
          OnPropertyChanged(new PropertyChangedEventArgs("AllowNotRequired"));
        }
      }
    }
    #endregion

    #region Implementation of IDataErrorInfo
    public string Error {
      get {
        // GetProperties returns properties in no guaranteed order, so when both Device and
        // PreStartCheckList fail, which message comes back first is not fixed.
        foreach (PropertyInfo p in GetType().GetProperties()) {
          string s = this[p.Name];
          if (!String.IsNullOrEmpty(s)) return s;
        }
        return String.Empty;
      }
    }

    public string this[string columnName] {
      get {
        switch (columnName) {
          case "Device":
            // A null device passes; only a set, disabled device fails.
            if (Device != null && !Device.IsEnabled) return "Device is disabled";
            break;

          case "PreStartCheckList":
            // The null test must come before IsEnabled, which would otherwise throw; the
            // alternative list gets no check at all.
            if (PreStartCheckList == null) return "Pre-start check list cannot be empty";
            if (!PreStartCheckList.IsEnabled) return "Pre-start check list is disabled";
            break;
        }
        // Every other column name yields an empty message, including the indexer's own Item.
        return String.Empty;
      }
    }
    #endregion

    #region Locals
    private Device _device;
    private DeviceType _deviceType;
    private PreStartCheckList _preStartCheckList;
    private PreStartCheckList _alternativePreStartCheckList;
    private int _policy;
    private bool _allowSkip;
    private bool _allowNotRequired;
    #endregion
  }
}

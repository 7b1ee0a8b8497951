/*
 * Base for ordered rules: it adds Ordinal and turns validation off, since Validate always returns
 * empty. CopyTo sets the ordinal field directly, so the target raises no Ordinal notification, and
 * then runs the base copy.
 */
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server {
  public class RuleBase : ListEntityBase {
    #region Properties
    public int Ordinal {
      get { return _ordinal; }
      set {
        if ( value != _ordinal ) {
          _ordinal = value;
          OnPropertyChanged( new System.ComponentModel.PropertyChangedEventArgs( "Ordinal" ) );
        }
      }
    }
    #endregion

    #region Overrides
    public override void CopyTo( object target ) {
      ( target as RuleBase )._ordinal = _ordinal;
      base.CopyTo( target );
    }

    protected override string Validate( string columnName = "" ) {
      return String.Empty;
    }
    #endregion

    #region Locals
    private int _ordinal;
    #endregion
  }
}

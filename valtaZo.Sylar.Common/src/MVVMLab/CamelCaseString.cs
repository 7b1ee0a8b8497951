/*
 * Splits a camel-case name into space-separated words. The class has only a private constructor
 * and is used through its static method.
 */
using System.Text;

namespace valtaZo.Sylar.Common.MVVMLab
{
  /// <summary>
  /// CamelCase string
  /// </summary>
  public sealed class CamelCaseString
  {
    #region private constructor

    /// <summary>
    /// Private Constructor for the class
    /// </summary>
    private CamelCaseString()
    {
    }

    #endregion private constructor

    #region public method

    /// <summary>
    /// Returns a string which contain the Words separated from a camelCaseString
    /// </summary>
    /// <param name="strCamel">CamelCase String to be splitted into words</param>
    /// <returns>String containing words</returns>
    /// <example>GetWords("camelCase");</example>
    public static string GetWords(string strCamel)
    {
      StringBuilder sb = new StringBuilder(256);
      // Until the first capital letter everything is dropped, so GetWords("camelCase") yields
      // "Case" while "FuelPercent" yields "Fuel Percent".
      bool first = false;
      foreach (char c in strCamel)
      {
        if (first)
        {
          // After the first capital, each capital starts a new word, digits and letters are kept,
          // and other characters are dropped.
          if (char.IsUpper(c))
          {
            sb.Append(" ");
            sb.Append(c);
          }
          else if (char.IsLetterOrDigit(c))
          {
            sb.Append(c);
          }
        }
        else
        {
          if (char.IsUpper(c))
          {
            first = true;
            sb.Append(c);
          }
        }
      }
      return sb.ToString();
    }

    #endregion public method
  }
}

/*
 * String extension helpers that append a space or a three-dot ellipsis, or wrap text in
 * parentheses. For example, "Export".AddSpaceSuffix().EncloseInParentheses() gives "(Export )".
 * Because string concatenation treats null as empty, a null source gives " ", "..." or "()".
 */
namespace CameraCompanion.Recordings.Export.Private
{
   static class StringHelper
   {
      #region Private Constants, Readonly

      private const string Ellipsis = "...";
      private const char Space = ' ';
      private const char LeftParenthesis = '(';
      private const char RightParenthesis = ')';

      #endregion

      #region Public Methods

      public static string AddSpaceSuffix(this string source)
      {
         return source + Space;
      }

      public static string AddEllipsisSuffix(this string source)
      {
         return source + Ellipsis;
      }

      public static string EncloseInParentheses(this string source)
      {
         return LeftParenthesis + source + RightParenthesis;
      }      

      #endregion
   }
}

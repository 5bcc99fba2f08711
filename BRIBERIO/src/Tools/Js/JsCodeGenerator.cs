namespace BRIBERIO.Tools.Js
{
    public class JsCodeGenerator
    {
        /// <summary>
        /// The id and value go into the resource template unescaped.
        /// </summary>
        public static string Input(string id, string value)
        {
            return string.Format(SystemResource.JsCodeGenerator_Input_, id, value);
        }

        public static string Click(string id)
        {
            return string.Format(SystemResource.JsCodeGenerator_Click_, id);
        }
        
        public static string GetCookie()
        {
            return SystemResource.JsCodeGenerator_GetCookie;
        }
    }
}

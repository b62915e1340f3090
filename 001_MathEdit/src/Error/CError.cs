/*
 * Turns the four registry access error codes into user-facing message text, and shows any given
 * message in a standard message box.
 */
using System.Windows.Forms;

namespace Error
{
    class CError
    {
        public CError()
        {
 
        }

        /// <summary>
        /// Shows the text in a modal box, so the call blocks until the user closes it.
        /// </summary>
        public static void Msg(string error)
        {
            MessageBox.Show(error);
        }

        /// <summary>
        /// Only the four registry read and write codes have text. Any other enumError value falls
        /// through the switch and yields an empty string.
        /// </summary>
        public static string GetError(enumError error)
        {
            string return_value = "";

            switch (error)
            {
                case enumError.can_not_write_to_registry:
                    return_value = "Critical Error (1012). Please contact support@vendor.example";
                    break;
                case enumError.can_not_read_from_registry:
                    return_value = "Critical Error (1013). Please contact support@vendor.example";
                    break;
                case enumError.can_not_write_to_registry_CLASS_ROOT:
                    return_value = "Critical Error (1014). Please contact support@vendor.example";
                    break;
                case enumError.can_not_read_from_registry_CLASS_ROOT:
                    return_value = "Critical Error (1015). Please contact support@vendor.example";
                    break;
            }

            return return_value;
        }
    }
}

/*
 * Reply of SendTestEmail: the outcome and, where it is set, the error text.
 */
namespace Torroto.Core.Services
{
    public class EmailTestResult
    {
        public bool Result { get; set; }

        public string ErrorText { get; set; }
    }
}

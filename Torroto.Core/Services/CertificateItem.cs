namespace Torroto.Core.Services
{
    /// <summary>
    /// A certificate the server offers; the console lists it by name.
    /// </summary>
    public class CertificateItem
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

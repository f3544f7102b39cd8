// Stand-in for the maker's key library (CdKeyGen): the CD-key decoder. The key scheme is not here, so no key decodes: every key gives an empty text, which CdKeyWindow refuses as invalid.
namespace CdKeyGen
{
    public class Code
    {
        public string Decrypto(string key)
        {
            return string.Empty;
        }
    }
}

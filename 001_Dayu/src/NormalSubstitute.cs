/*
 * Holds a normal string, a substitute string and a check flag given at construction. sure clears
 * the flag, and nothing here sets it back to true.
 */
namespace Dayu
{
    class NormalSubstitute
    {
        bool please_check;
        string normal;
        string substitute;

        public bool pleaseCheck()
        {
            return please_check;
        }

        public NormalSubstitute(string n, string s, bool p)
        {
            normal = n;
            substitute = s;
            please_check = p;
        }

        public string normalCharacter()
        {
            return normal;
        }

        public string substituteCharacter()
        {
            return substitute;
        }

        public void sure()
        {
            please_check = false;
        }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace DrateLin.Engine.UI
{
    public class dicoItem
    {
        //string of original language
        public string key { get; set; }
        //string of destination language
        public string value { get; set; }

        //initialisation
        public dicoItem()
        {
        }

        public dicoItem(string k, string v)
        {
            key = k;
            value = v;
        }
    }

    public class TranslatorDictionary
    {
        //hashtable between original and destination
        Dictionary<string, string> m_dico = new Dictionary<string, string>();
        //language 
        public string m_language { get; set; }

        public List<dicoItem> m_dicoItems = new List<dicoItem>();

        public TranslatorDictionary()
        {
            m_language = "French";
        }

        public TranslatorDictionary(string lang)
        {
            m_language = lang;
        }

        /// <summary>
        /// Copies the dictionary into the serialisable list; call this before saving.
        /// </summary>
        public void prepareSave()
        {
            m_dicoItems.Clear();
            foreach (string key in m_dico.Keys)
            {
                m_dicoItems.Add(new dicoItem(key, m_dico[key].ToString()));
            }
        }

        /// <summary>
        /// Rebuilds the dictionary from the list after loading; a duplicate key, or a key already
        /// present, throws.
        /// </summary>
        public void onLoad()
        {
            foreach (dicoItem d in m_dicoItems)
            {
                m_dico.Add(d.key, d.value);
            }
        }

        /// <summary>
        /// Index follows Keys enumeration order, which Dictionary does not guarantee stays stable
        /// after removals.
        /// </summary>
        internal void AddTranslation(int index, string value)
        {
            List<string> kk = m_dico.Keys.ToList<string>();

            //take the value of index key
            string myKey = kk[index];

            //this is use to update the destination language
            m_dico[myKey] = value;
        }

        internal void addKey(string key)
        {
            //add a key and an empty field
            m_dico.Add(key, "");
        }

        /// <summary>
        /// Returns an empty string when the key is unknown, as well as for keys added without a
        /// translation.
        /// </summary>
        public string getTranslation(string original)
        {
            string ret = string.Empty;

            //take the translated key
            if (m_dico.TryGetValue(original, out ret))
            {
                return ret;
            }
            else

                return string.Empty;
        }

    }

}

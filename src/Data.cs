/*
 * All categories of the quiz, read from Data.xml in the current directory. Instance is the one
 * set that FormMain deals its boards from.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace NorsaRo
{
    public class Data
    {
        public static Data Instance;

        public List<Category> Categories = new List<Category>();

        /// <summary>
        /// Replaces Categories with those of Data.xml, whose root element is Data itself.
        /// </summary>
        public void Load()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Data));

            using (FileStream stream = File.OpenRead("Data.xml"))
                Categories = ((Data)serializer.Deserialize(stream)).Categories;
        }
    }
}

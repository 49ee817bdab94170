using System.Xml.XPath;
using MyMicroBalance.Function.IO.Cryptic;

namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// Gives an object of the data file a new id (such as the id the sync server holds) and
    /// points every reference to the old id at the new one. Names and values are compared
    /// encrypted, which works because the cryptor encrypts the same text the same way.
    /// </summary>
    public class XmlFileIdManipulator
    {
        private Cryptor cryptor;

        public XmlFileIdManipulator(Cryptor cryptor)
        {
            this.cryptor = cryptor;
        }

        /// <summary>
        /// Sets the id attribute of the node.
        /// </summary>
        public void replaceIdOnNode(XPathNavigator node, string newId)
        {
            setAttribute(node, "id", newId);
        }

        public void replaceSimplePropertyId(XPathNavigator propertyNode, XPathNavigator rootNavigator, string newId)
        {
            replacePropertyId(propertyNode, rootNavigator, newId);
        }

        public void replaceAmountPropertyId(XPathNavigator propertyNode, XPathNavigator rootNavigator, string newId)
        {
            replacePropertyId(propertyNode, rootNavigator, newId);
        }

        public void replaceMathPropertyId(XPathNavigator propertyNode, XPathNavigator rootNavigator, string newId)
        {
            replacePropertyId(propertyNode, rootNavigator, newId);
        }

        /// <summary>
        /// New id on the property, on the entry values of the property, and on the amount and
        /// math properties computed from it.
        /// </summary>
        private void replacePropertyId(XPathNavigator propertyNode, XPathNavigator rootNavigator, string newId)
        {
            string oldId = cryptor.decryptText(propertyNode.GetAttribute(cryptor.encryptText("id"), string.Empty));
            replaceIdOnNode(propertyNode, newId);
            foreach (string attribute in new[] { "propertyId", "referencingAmountColumn", "conjunctionPropertyId", "secondPropertyId" })
            {
                replaceAttributeValues(rootNavigator, "//*", attribute, oldId, newId);
            }
        }

        /// <summary>
        /// The individual parameter (e.g. loadedAccount) gets the new id if it holds the old one.
        /// </summary>
        public void replaceIdInParameter(XPathNavigator navigator, string parameterName, string oldId, string newId)
        {
            XPathNodeIterator it = navigator.Select(cryptor.encryptText("IndividualParameter") + "/" + cryptor.encryptText(parameterName));
            while (it.MoveNext())
            {
                if (cryptor.decryptText(it.Current.Value).Equals(oldId))
                {
                    it.Current.SetValue(cryptor.encryptText(newId));
                }
            }
        }

        /// <summary>
        /// Entries transferring to the account point at its new id.
        /// </summary>
        public void replaceAccountIdInEntryReferences(XPathNavigator navigator, string oldId, string newId)
        {
            replaceAttributeValues(navigator, ".//*", "transferAccountId", oldId, newId);
        }

        /// <summary>
        /// New id on the category, on its sub-categories' parentId and on the entry values of
        /// the account that name it.
        /// </summary>
        public void replaceCategoryId(XPathNodeIterator categoryIterator, XPathNavigator navigator, string oldId, string newId, string accountId)
        {
            replaceIdOnNode(categoryIterator.Current, newId);
            string accountPath = cryptor.encryptText("AccountList") + "/" + cryptor.encryptText("Account") + "[@" + cryptor.encryptText("id") + "='" + cryptor.encryptText(accountId) + "']";
            XPathNodeIterator accountIt = navigator.Select(accountPath);
            if (accountIt.MoveNext())
            {
                replaceAttributeValues(accountIt.Current, ".//*", "parentId", oldId, newId);
                replaceAttributeValues(accountIt.Current, ".//*", "valueObject", oldId, newId);
            }
        }

        private void replaceAttributeValues(XPathNavigator navigator, string path, string attribute, string oldId, string newId)
        {
            string encryptedAttribute = cryptor.encryptText(attribute);
            XPathNodeIterator it = navigator.Select(path + "[@" + encryptedAttribute + "='" + cryptor.encryptText(oldId) + "']");
            System.Collections.Generic.List<XPathNavigator> nodes = new System.Collections.Generic.List<XPathNavigator>();
            while (it.MoveNext())
            {
                nodes.Add(it.Current.Clone());
            }
            foreach (XPathNavigator node in nodes)
            {
                setAttribute(node, attribute, newId);
            }
        }

        private void setAttribute(XPathNavigator node, string attribute, string value)
        {
            XPathNavigator attributeNavigator = node.Clone();
            if (attributeNavigator.MoveToAttribute(cryptor.encryptText(attribute), string.Empty))
            {
                attributeNavigator.SetValue(cryptor.encryptText(value));
            }
        }
    }
}

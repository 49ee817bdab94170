/*
 * Works on the password-protected data files as a whole: checkDatasourcePassword, createDatasource
 * and existsDatasource act on a path, while loadDatasource builds a Cryptor from the password,
 * keeps it in activeCryptor and hands the same instance to a new XmlFilesource. The Cryptor
 * derives its key and IV from the password alone, so its output is repeatable. A password can
 * therefore be tested by encrypting the fixed root name and comparing it with the file's root
 * element, without decrypting anything. writeIndividualParameter encrypts with activeCryptor and
 * so depends on loadDatasource having run first.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.IO.Cryptic;
using MyMicroBalance.Function.Localisation;

namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// Opens, checks and creates the password-encrypted data files (*.weltatro). Every element
    /// name, attribute and text of a file is encrypted with its password.
    /// </summary>
    public class XmlFilemanager : CommonDatamanager
    {
        /// <summary>
        /// Appears in files only in encrypted form: createDatasource writes it as the root element
        /// name and checkDatasourcePassword compares against it, so changing it makes existing
        /// files fail the check.
        /// </summary>
        private const string rootName = "MyMicroBalance2";

        /// <summary>
        /// The open file's cryptor; it follows a change of the password (changeCryptionKey).
        /// </summary>
        private Cryptor activeCryptor;

        /// <summary>
        /// activeCryptor and the inherited activeDatasource stay null until loadDatasource
        /// succeeds.
        /// </summary>
        public XmlFilemanager()
        {
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.parameter = Parameter.getInstance();
        }

        public override ResultObject loadDatasource(string connectionString, string password, Datamodel.Datamodel datamodel)
        {
            ResultObject resObj = new ResultObject();
            try
            {
                this.activeCryptor = new Cryptor(password);
                // No password check happens in this method; any exception from the XmlFilesource
                // constructor lands in the catch below, skipping the assignments, so Success is
                // never set true.
                this.activeDatasource = new XmlFilesource(connectionString, password, this.activeCryptor, this, datamodel);
                resObj.ResObject = this.activeDatasource;
                resObj.Success = true;
            }
            catch (Exception ex)
            {
                resObj.Msg = ex.Message;
                this.exceptionHandler.logException("An error occured when loading a datasource: " + ex.ToString());
            }
            return resObj;
        }

        /// <summary>
        /// True if the file's root element is the data file root encrypted with this password.
        /// </summary>
        public override bool checkDatasourcePassword(string connectionString, string password, Datamodel.Datamodel datamodel)
        {
            bool success = false;
            try
            {
                // connectionString is used as a path or URI; a missing file or malformed XML
                // throws and becomes false through the catch.
                using (XmlReader reader = XmlReader.Create(connectionString))
                {
                    // MoveToContent skips the declaration and whitespace, leaving the reader on
                    // the root element.
                    reader.MoveToContent();
                    // A file created with password A has as its root name rootName encrypted under
                    // A's key; another password derives another key and IV, so its encryption of
                    // rootName differs and the comparison fails.
                    success = reader.LocalName.Equals(new Cryptor(password).encryptText(rootName));
                }
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when checking the datasource password: " + ex.ToString());
            }
            return success;
        }

        /// <summary>
        /// Writes an empty data file: root, individual parameters, property lists, account list
        /// and deleted object list.
        /// </summary>
        public override bool createDatasource(string connectionString, string password, Datamodel.Datamodel datamodel)
        {
            bool success = false;
            try
            {
                Cryptor cryptor = new Cryptor(password);
                // UTC in the data model's fixed format and culture, so the stamp does not depend
                // on the machine's locale.
                string now = DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
                // XmlTextWriter creates the file, replacing any file already at connectionString.
                using (XmlTextWriter writer = new XmlTextWriter(connectionString, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    // Element and attribute names are encrypted words; Cryptor passes its Base64
                    // output through XmlConvert.EncodeLocalName, which makes them valid XML names.
                    writer.WriteStartElement(cryptor.encryptText(rootName));
                    writer.WriteAttributeString(cryptor.encryptText("updated"), cryptor.encryptText(now));
                    writer.WriteStartElement(cryptor.encryptText("IndividualParameter"));
                    writer.WriteAttributeString(cryptor.encryptText("updated"), cryptor.encryptText(now));
                    writer.WriteEndElement();
                    writer.WriteStartElement(cryptor.encryptText("PropertyConfiguration"));
                    writer.WriteElementString(cryptor.encryptText("DefaultPropertyList"), string.Empty);
                    writer.WriteElementString(cryptor.encryptText("IndividualPropertyList"), string.Empty);
                    writer.WriteEndElement();
                    writer.WriteElementString(cryptor.encryptText("AccountList"), string.Empty);
                    writer.WriteElementString(cryptor.encryptText("DeletedObjectList"), string.Empty);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // Set only after the using block has disposed the writer, so an error while the
                // file is flushed and closed still yields false.
                success = true;
            }
            catch (Exception ex)
            {
                this.exceptionHandler.logException("An error occured when creating a datasource: " + ex.ToString());
            }
            return success;
        }

        public override bool existsDatasource(string connectionString, string password, Datamodel.Datamodel datamodel)
        {
            // Only the file's existence counts; password and datamodel are not used.
            return System.IO.File.Exists(connectionString);
        }

        /// <summary>
        /// Writes the settings kept in the data file as one IndividualParameter element, encrypted
        /// with the open data file's key.
        /// </summary>
        /// <remarks>
        /// One child per setting (name and text encrypted, with its update time); a list setting
        /// has one child per item.
        /// </remarks>
        public void writeIndividualParameter(XmlWriter writer)
        {
            // Null before loadDatasource has succeeded; the first encryptText call would then
            // throw, and this method has no catch.
            Cryptor cryptor = this.activeCryptor;
            string now = DateTime.UtcNow.ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo());
            writer.WriteStartElement(cryptor.encryptText("IndividualParameter"));
            writer.WriteAttributeString(cryptor.encryptText("updated"), cryptor.encryptText(now));
            // Parallel lists indexed by i: [0] gives the count and [1][i] holds the value, which
            // may itself be an ArrayList.
            ArrayList[] individualParameters = parameter.getIndividualParameters(true);
            for (int i = 0; i < individualParameters[0].Count; i++)
            {
                string name = parameter.getParameterNameFromIndividuelParamList(individualParameters, i);
                writer.WriteStartElement(cryptor.encryptText(name));
                writer.WriteAttributeString(cryptor.encryptText("updated"), cryptor.encryptText(parameter.getParameterDataFromIndividuelParamList(individualParameters, i)
                    .ToString(MyMicroBalanceBaseCultur.getBaseDateFormat(), MyMicroBalanceBaseCultur.getDatamodelCultureInfo())));
                // Example: a list value holding two items becomes two encrypted item children; a
                // plain value becomes the element's encrypted text instead.
                if (individualParameters[1][i] is ArrayList)
                {
                    foreach (object item in (ArrayList)individualParameters[1][i])
                    {
                        writer.WriteElementString(cryptor.encryptText("item"), cryptor.encryptText(item.ToString()));
                    }
                }
                else
                {
                    writer.WriteString(cryptor.encryptText(parameter.getParameterValueAsStringFromIndividuelParamList(individualParameters, i)));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}

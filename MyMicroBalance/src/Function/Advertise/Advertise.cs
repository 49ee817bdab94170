/*
 * Runs an endless rotation of tip pictures with click links for the main form, and is meant to run
 * on a background thread. Each round first asks the server for the address of a tip list
 * (getXMLPath), reads path/link pairs from that XML into the shared picList and picLinkList, and
 * then downloads and shows each picture in turn. When that yields nothing or fails, a local XML
 * file chosen by language is read into the same two lists. Its pictures are then shown from disk,
 * stopping early once the server answers as expected again. Failures are swallowed and only change
 * which source is used.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using MyMicroBalance.Function.Application;
using System.Collections;
using MyMicroBalance.Function.Error;
using MyMicroBalance.UserInterface.Main;
using Infragistics.Shared;
using System.Net;
using System.IO;
using System.Drawing;
using System.Threading;

namespace MyMicroBalance.Function.Advertise
{
    public class Advertise
    {
        /// <summary>
        /// Local fallback list names, resolved through Installation.checkFilePath before they are
        /// read.
        /// </summary>
        private String hddPicXML = "tipp.xml";
        private String hddPicXMLEn = "tippEn.xml";
        private PictureBox advPicBox = null;
        private Form1 mainForm = null;
        /// <summary>
        /// Picture locations and their links are filled in parallel, so index i of one list belongs
        /// to index i of the other; both lists are replaced on each read.
        /// </summary>
        private ArrayList picList = null;
        private ArrayList picLinkList = null;
        private XPathDocument xmlDoc = null;
        private XPathNavigator nav = null;

        /// <summary>
        /// Base query; the constructor appends the version and language parameters, and
        /// internetConnection requests this same address.
        /// </summary>
        private string serverXmlLinkUrl = "http://tipps.example/getTipLinkList.php?";
        /// <summary>
        /// Pause in milliseconds between pictures, which is 13 seconds.
        /// </summary>
        private int threadSleepTime = 13000;
        private ExceptionHandler exceptionHandler = null;

        private String langId = "en";

        public Advertise(Form1 f, PictureBox picBox,
                         string version, string languageId)
        {
            exceptionHandler = ExceptionHandler.getInstance();
            
            mainForm = f;
            advPicBox = picBox;

            // For version "2.1" and language "de", the query ends in "?version=2.1&lang=de".
            serverXmlLinkUrl = serverXmlLinkUrl + "version=" + version;
            serverXmlLinkUrl = serverXmlLinkUrl + "&lang=" + languageId;
            langId = languageId;
        }

        public void startAdvertising()
        {
            // Never returns; each pass tries the server and falls back to the local file only when
            // the server pass reports false.
            while (true)
            {
                if (!getAdvertisingFromServer(getXMLPath(serverXmlLinkUrl)))
                {
                    // Only "de" selects the German file; every other language id uses the English
                    // one.
                    if (langId.Equals("de"))
                    {
                        getAdvertisingFromHDD(Installation.checkFilePath(hddPicXML));
                    }
                    else
                    {
                        getAdvertisingFromHDD(Installation.checkFilePath(hddPicXMLEn));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the whole response body of url as text, or an empty string when the request
        /// fails; the caller then uses that body as the address of the tip list.
        /// </summary>
        private String getXMLPath(String url)
        {
            string xmlUrlContent = "";
            try
            {
                Stream s = null;
                WebResponse response = null;
                WebRequest request = WebRequest.Create(url);
                if (request != null)
                {
                    // A null proxy bypasses the system proxy settings for this request.
                    request.Proxy = null;
                    response = request.GetResponse();
                    if (response != null)
                    {
                        s = response.GetResponseStream();
                        Stream streamData = response.GetResponseStream();
                        StreamReader srData = new StreamReader(streamData);
                        xmlUrlContent = srData.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {

            }

            return xmlUrlContent;
        }

        // ------------------------------------------------------------

        /*
         * Liest die Liste der Bilder vom Server, laedt jedes Bild
         * und zeigt es anschliessend im Hauptfenster an.
         */
        private bool getAdvertisingFromServer(String xmlPath)
        {
            // Stays true unless the list is empty or a download throws; the caller falls back to
            // local files only on false.
            Boolean isInUse = true;
            Stream s = null;
            WebResponse response = null;

            try
            {
                readTippXMLFromServer(xmlPath);
                // readTippXMLFromServer swallows its own errors and leaves empty lists, so an
                // unreachable list shows up here as a count of zero.
                if (picList.Count == 0)
                {
                    isInUse = false;
                }
                for (int i = 0; i < picList.Count; i++)
                {
                    WebRequest request = WebRequest.Create((String)picList[i]);
                    if (request != null)
                    {
                        request.Proxy = null;
                        // Closes the previous picture's response before the next request reuses
                        // the variable.
                        if (response != null)
                        {
                            response.Close();
                        }
                        response = request.GetResponse();
                        if (response != null)
                        {
                            s = response.GetResponseStream();
                            using (Image streamImage = Image.FromStream(s))
                            {
                                // Copies the picture into a new Bitmap because an Image read from
                                // a stream depends on that stream, which is closed afterwards; the
                                // copy stays valid for the form.
                                setAdvertisingToMainForm(new Bitmap(streamImage), (String)picLinkList[i]);
                            }
                            // Together with the sleep after the if block, each downloaded picture
                            // stays up for two pauses, which is 26 seconds with the default 13000
                            // ms.
                            Thread.Sleep(threadSleepTime);
                        }
                    }
                    
                    Thread.Sleep(threadSleepTime);
                }
            }
            catch (Exception)
            {
                isInUse = false;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
                if (s != null)
                {
                    s.Close();
                }
            }

            return isInUse;
        }

        // ------------------------------------------------------------

        private void getAdvertisingFromHDD(String xmlPath)
        {
            try
            {
                // Reads the local file; an unreadable file leaves empty lists, so the loop is
                // skipped and only the final pause runs.
                readTippXMLFromHDD(xmlPath);
                for (int i = 0; i < picList.Count; i++)
                {
 
                    // Before each local picture the server is probed; if it answers, setting i to
                    // the count ends the loop, so the next round goes back to the server.
                    if (internetConnection())
                    {
                        i = picList.Count;
                    }
                    else
                    {
                        Image img = Image.FromFile(Installation.checkFilePath((String)picList[i]));
                        setAdvertisingToMainForm(img, (String)picLinkList[i]);
                    }
                    // Each local picture is shown for one pause, and one more pause follows the
                    // loop: three pictures take 3 × 13 s + 13 s = 52 s.
                    Thread.Sleep(threadSleepTime);
                }
                Thread.Sleep(threadSleepTime);
            }
            catch (Exception)
            {
                // A failure, such as a missing picture file, still waits one pause, so the outer
                // loop does not retry at full speed.
                Thread.Sleep(threadSleepTime);
            }
        }

        /*
         * diese Methode ließt eine XML-Datei ein, in der die Werbung steht
         * TIPP xml einlesen...
         */
        private void readTippXMLFromServer(String xmlPath)
        {
            // es werden 2 Listen benutzt um die Bilder + Links zu speichern
            // die Indizes korrespondieren am selben Objekt
            picList = new ArrayList();
            picLinkList = new ArrayList();
            WebResponse response = null;

            try
            {
                WebRequest request = WebRequest.Create(xmlPath);
                if (request != null)
                {
                    request.Proxy = null;
                    response = request.GetResponse();
                    if (response != null)
                    {
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // DTDs are ignored and no resolver is set, so the reader does not fetch
                        // external entities or references in the downloaded XML.
                        readerSettings.DtdProcessing = DtdProcessing.Ignore;
                        readerSettings.XmlResolver = null;

                        xmlDoc = new XPathDocument(XmlReader.Create(response.GetResponseStream(), readerSettings));

                        nav = xmlDoc.CreateNavigator();
                        XPathNodeIterator iteratorPath = nav.Select("//path");

                        XPathNodeIterator iteratorLink = nav.Select("//link");

                        // Pairs the n-th path with the n-th link anywhere in the document and
                        // stops at the shorter sequence: 3 path and 2 link elements give 2
                        // entries.
                        while (iteratorPath.MoveNext() && iteratorLink.MoveNext())
                        {
                            picList.Add(iteratorPath.Current.Value);

                            picLinkList.Add(iteratorLink.Current.Value);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void readTippXMLFromHDD(String xmlPath)
        {
            // es werden 2 Listen benutzt um die Bilder + Links zu speichern
            // die Indizes korrespondieren am selben Objekt
            picList = new ArrayList();
            picLinkList = new ArrayList();

            try
                {
                        
                        // Same parsing as the server variant, except that the path is opened
                        // directly as a local file.
                        xmlDoc = new XPathDocument(xmlPath);

                        nav = xmlDoc.CreateNavigator();
                        XPathNodeIterator iteratorPath = nav.Select("//path");

                        XPathNodeIterator iteratorLink = nav.Select("//link");

                        while (iteratorPath.MoveNext() && iteratorLink.MoveNext())
                        {
                            picList.Add(iteratorPath.Current.Value);

                            picLinkList.Add(iteratorLink.Current.Value);
                        }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Treats the server as reachable only when the base query answers with a body that
        /// contains one of the two expected host names; any other body, a null response or an
        /// exception counts as offline.
        /// </summary>
        private bool internetConnection()
        {
            Boolean conn = true;
            Stream s = null;
            WebResponse response = null;

            try
            {
                WebRequest request = WebRequest.Create(serverXmlLinkUrl);
                if (request != null)
                {
                    request.Proxy = null;
                    response = request.GetResponse();
                    if (response != null)
                    {
                        string xmlUrlContent = "";
                        s = response.GetResponseStream();
                        Stream streamData = response.GetResponseStream();
                        StreamReader srData = new StreamReader(streamData);
                        xmlUrlContent = srData.ReadToEnd();
                        if (xmlUrlContent.IndexOf("tipps.example") != -1 || xmlUrlContent.IndexOf("localhost") != -1)
                        {
                            conn = true;
                        }
                        else
                        {
                            conn = false;
                        }
                    }
                    else
                    {
                        conn = false;
                    }
                }
            }
            catch (Exception)
            {
                conn = false;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
                if (s != null)
                {
                    s.Close();
                }
            }

            return conn;
        }

        /// <summary>
        /// Hands the picture and its link to the main form; this is called from within the
        /// startAdvertising loop.
        /// </summary>
        private void setAdvertisingToMainForm(Image img, String link)
        {
            mainForm.setAdvertising(img, link);
        }
    }
}

using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using MyMicroBalance.Datamodel.Model;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.Function.Print
{
/// <summary>
/// Holds the page settings shared by the setup, print and preview dialogs, and builds a
/// BalanceDocument for the chosen year and months when no WELTATRODocument is set.
/// </summary>
public class Drucker
{
  /*
  *****************************************************************************
  *Drucker object, for printing 
  *****************************************************************************
  */

  private Jahr objJahr;
  private int firstMonthToPrint;
  private int lastMonthToPrint;
  private int aktJahr;
  private ExceptionHandler exceptionHandler;

  private PageSettings pgSettings = new PageSettings();
  private PrintDocument printDoc;  // Handles printing a document

  private PrintDialog prntDlg;
  private PageSetupDialog pageSetupDialog = new PageSetupDialog();
  private PrintPreviewDialog printPrevDlg = new PrintPreviewDialog();

  //Parameter-Datei aus der die paperName ausgelesen wird
  private Parameter objParameter;

  //A4 hochformat Margins
  private Margins a4MarginsHoch = null;
  //A4 querformat Margins
  private Margins a4MarginsQuer = null;

  //falls die Margins für Hoch- bzw. Querformat noch nicht einmal
  //eingestellt wurden, werden sie beim ersten Mal gemerkt
  private bool setMarginsFirstTimeHoch = true;
  /// <summary>
  /// Each flag is cleared by the first setMargins call for its orientation. After that, the margins
  /// stored then are written back on every call.
  /// </summary>
  private bool setMarginsFirstTimeQuer = true;

  //Papiername wird standardmäßig auf A4 eingestellt 
  private string paperName = "A4";

  /// <summary>
  /// Konstruktor
  /// </summary>
  public Drucker(Parameter parameter)
  {
    exceptionHandler = ExceptionHandler.getInstance();
    try
    {
      // Parameter-Objekt für später merken
      objParameter = parameter;

      //pageSettings dem pageSetupDialog zuweisen
      pageSetupDialog.PageSettings = pgSettings;
      // default-Papierformat setzen
      setDefaultPaperFormat();
      
    }
    catch (Exception ex)
    {
      this.exceptionHandler.logException("An error occured when initializing printer: " + ex.ToString());
    }

  } // Drucker(Parameter)

  private void setDefaultPaperFormat()
  {
    try
    {
      //standardmässig werden die default PaperSettings auf A4 eingestellt

      int paperKind = 0;
      //wenn in der Config-Datei der PaperName ungleich "" ist, dann wird paperName auf den PaperName in der Config-Datei gesetzt
      if (objParameter != null && !objParameter.getPrintSettingsPaperName().Equals(string.Empty))
      {
        paperName = objParameter.getPrintSettingsPaperName();
      }
      // Counts up to the first size whose trimmed name contains paperName, so "A4" also matches
      // any longer name that holds it.
      foreach (PaperSize paperSize in pgSettings.PrinterSettings.PaperSizes)
      {
        if (paperSize.PaperName.Trim().Contains(paperName))
          break;
        paperKind++;
      }
      // Index 0 is never assigned, so a match on the first list entry leaves the printer's current
      // size. With no match the index equals the list count, the indexer throws, and the empty
      // catch keeps the current size.
      if (paperKind != 0)
        // Drucker-Parameter für das Papier-Format übernehmen
        pgSettings.PaperSize = pgSettings.PrinterSettings.PaperSizes[paperKind];

    }
    catch (Exception)
    {
    }

  } // setDefaultPaperFormat

  /// <summary>
  /// Returns the list index of the first size whose name contains paperName. If there is none, it
  /// returns the index for "A4". If that is also missing, it returns 1. It returns 0 after an
  /// exception.
  /// </summary>
  private int getPaperKindFromPaperName(PageSettings pg, String paperName)
  {
    int paperKind = 0;
    try
    {
      int count = 0;
      //suchen Nummer vom Papiernahmen im Liste der PaperSize und diese im Variable speichern
      foreach (PaperSize paperSize in pg.PrinterSettings.PaperSizes)
      {
        if (paperSize.PaperName.Trim().Contains(paperName.Trim()))
        {
          break;
        }
        count++;
      }

      // The inner call passes "A4" and so fails this test itself, so the recursion goes at most
      // one level deep.
      if (count >= pg.PrinterSettings.PaperSizes.Count && !paperName.Trim().Equals("A4"))
      {

        count = this.getPaperKindFromPaperName(pg, "A4");

      }
      //wenn der gefundene count größer oder gleich der Anzahl von printerSettings.PaperSizes ist,
      // setze count = 1
      if (count >= pg.PrinterSettings.PaperSizes.Count && pg.PrinterSettings.PaperSizes.Count > 1)
      {
        count = 1;
      }
      paperKind = count;
    }
    catch (Exception ex)
    {
      exceptionHandler.logException("An error occured when selecting the paper size: " + ex.ToString());
    }
    return paperKind;

  }

  //setzt maximale Margins für hoch und quer margins
  private void setMargins()
  {
    try
    {
      if (setMarginsFirstTimeHoch && !pgSettings.Landscape)
      {
        a4MarginsHoch = pgSettings.Margins;
        setMarginsFirstTimeHoch = false;
      }
      else if (setMarginsFirstTimeQuer && pgSettings.Landscape)
      {
        a4MarginsQuer = pgSettings.Margins;
        setMarginsFirstTimeQuer = false;
      }
      else if (!setMarginsFirstTimeHoch && !pgSettings.Landscape)
      {
        pgSettings.Margins = a4MarginsHoch;
      }
      else if (!setMarginsFirstTimeQuer && pgSettings.Landscape)
      {
        pgSettings.Margins = a4MarginsQuer;
      }

    }
    catch (Exception exc)
    {
      exceptionHandler.logException(exc.ToString());
    }


  }
  //setzt maximale Margins für die übergebenen PageSettings
  private PageSettings setMargins(PageSettings pg)
  {
    try
    {
      if (setMarginsFirstTimeHoch && !pg.Landscape)
      {
        a4MarginsHoch = pg.Margins;
        setMarginsFirstTimeHoch = false;
      }
      else if (setMarginsFirstTimeQuer && pg.Landscape)
      {
        a4MarginsQuer = pg.Margins;
        setMarginsFirstTimeQuer = false;
      }
      else if (!setMarginsFirstTimeHoch && !pg.Landscape)
      {
        pg.Margins = a4MarginsHoch;
      }
      else if (!setMarginsFirstTimeQuer && pg.Landscape)
      {
        pg.Margins = a4MarginsQuer;
      }

    }
    catch (Exception exc)
    {
      exceptionHandler.logException(exc.ToString());
    }
    return pg;

  }

  public void addYear(Jahr jahr, int firstMonth, int lastMonth, int jahrNumb)
  {
    objJahr = jahr;
    firstMonthToPrint = firstMonth;
    lastMonthToPrint = lastMonth;
    aktJahr = jahrNumb;
    // A null printDoc is not an WELTATRODocument, so the next print or preview builds a new
    // BalanceDocument from these values.
    printDoc = null;  // Vor jeder Umrechnung muss der PrintDocument neu initialisiert werden

  } // addYear

  /// <summary>
  /// Monat wird in den PrintDocument geschrieben,
  /// der von Balance-Document Klasse überschrieben worden ist
  /// und deshalb wird der richtige Format geschrieben
  /// </summary>
  private bool drawMonthToDocument()
  {
    bool documentCreated = false;
    try
    {

      printDoc = new BalanceDocument(objParameter);
      // The method returns the object it was given, so the cast on the next line is valid.
      printDoc = this.setPageSettingsToDocument(printDoc, pgSettings);

      ((BalanceDocument)printDoc).addYear(objJahr, firstMonthToPrint, lastMonthToPrint, aktJahr);
      // Only set once the document is fully built. Callers print or preview only when this is
      // true.
      documentCreated = true;


    }
    catch (Exception ex)
    {
      exceptionHandler.logException(ex.ToString());
    }

    return documentCreated;

  } // drawMonthtoDocument()

  /// <summary>
  /// setzt das zu druckende PrintDocument
  /// </summary>
  /// <param name="pd"></param>
  public void setDocumentToPrint(PrintDocument pd)
  {
    this.printDoc = pd;
  }
  public void newPrintDialog(PrintDocument document, IWin32Window owner)
  {
    // Applied before the dialog opens so it shows the configured paper and orientation.
    setPageSettingsToDocument(document);

    //create the print dialog
    using (PrintDialog printDialog = new PrintDialog()
    {
      Document = document,
      UseEXDialog = true
    })
    {
      //show the printdialog
      if (printDialog.ShowDialog(owner) == DialogResult.OK)
      {
        //print
        document.Print();
      }
    }
  }
  public void printingPreview(PrintDocument document, IWin32Window owner)
  {
    setPageSettingsToDocument(document);

    //create the print preview dialog
    using (PrintPreviewDialog printDialog = new PrintPreviewDialog()
    {
      Document = document,
      UseAntiAlias = true,
      WindowState = FormWindowState.Maximized,
      StartPosition = FormStartPosition.CenterParent
    })
    {
      //show the print preview dialog

      printDialog.ShowDialog(owner);
    }
  }

  /// <summary>
  /// hier wird die PrintSettings in den Dokument zugewiesen(kopiert)
  /// </summary>
  /// <param name="document"></param>
  public void setPageSettingsToDocument(PrintDocument document)
  {
    // Unlike the other helpers, this one throws instead of logging.
    if (document == null)
      throw new ArgumentNullException("document");

    // PrinterSettings and Margins are cloned on their own, so changes made on the document leave
    // pgSettings unchanged.
    PrinterSettings pstmp = (PrinterSettings)pgSettings.PrinterSettings.Clone();

    PageSettings pgToCopy = (PageSettings)pgSettings.Clone();

    pgToCopy.PrinterSettings = pstmp;
    pgToCopy.Margins = (Margins)pgSettings.Margins.Clone();
    // Orientation always comes from the parameter file, not from pgSettings.
    pgToCopy.Landscape = this.objParameter.Landscape;
    //Papersizes
    PaperSize powPS = pgSettings.PaperSize;
    string PapernameFromConfig = this.objParameter.getPrintSettingsPaperName();
    if (!string.IsNullOrWhiteSpace(PapernameFromConfig))
    {

      foreach (PaperSize ps in pstmp.PaperSizes)
      {
        // Here the name must match exactly, ignoring case. If none matches, pgSettings' size is
        // kept.
        if (ps.PaperName.Trim().Equals(PapernameFromConfig.Trim(), StringComparison.OrdinalIgnoreCase))
        {
          powPS = ps;
          break;
        }
      }
    }

 
    // A new PaperSize with the same name, dimensions and RawKind, so the document does not share
    // the printer list's instance.
    PaperSize powPSDialog = new PaperSize(powPS.PaperName, powPS.Width, powPS.Height);
    powPSDialog.RawKind = powPS.RawKind;
    pgToCopy.PaperSize = powPSDialog;
    document.PrinterSettings = pstmp;
    document.DefaultPageSettings = pgToCopy;

  }

  public void newPrintDialog()
  {
    try
    {
      this.prntDlg = new PrintDialog();
      prntDlg.Document = this.printDoc;
      if (prntDlg.ShowDialog() == DialogResult.OK)
      {
        // Any other document, including null, is replaced by a freshly built BalanceDocument
        // before printing.
        if (!(printDoc is WELTATRODocument))
        {
          if (this.drawMonthToDocument())
          {
            this.printDoc.PrinterSettings = prntDlg.PrinterSettings;
            this.printDoc.Print();
          }
        }
        else
        {
          //get pageSettings from the document, damit Letter,
          //A4 Formate auch übergeben wird und der PageSize immer wieder auf A4 nicht eingestellt wird
          this.printDoc = this.setPageSettingsToDocument(this.printDoc, this.printDoc.DefaultPageSettings);
          this.printDoc.Print();
        }
      }

    }
    catch (Exception ex)
    {
      exceptionHandler.logException("An error occured while trying to show a new PrintDialog: " + ex.ToString());
    }

  }//NewPrintDialog()



  /// <summary>
  /// standardPapierSettings werden auf dem Dokument setzen
  /// für Druck Dialog
  /// für PrintPrevirew Dialog 
  /// </summary>
  /// <param name="pdoc"></param>
  private PrintDocument setPageSettingsToDocument(PrintDocument pdoc, PageSettings pgs)
  {
    try
    {
      if (pdoc != null && pgs != null)
      {
        //wenn in Config-Datei paperName nicht leer ist, dann man setzt es auf dem page
        try
        {
          if (!objParameter.getPrintSettingsPaperName().Equals(string.Empty))
          {
            int index = this.getPaperKindFromPaperName(pdoc.DefaultPageSettings, this.objParameter.getPrintSettingsPaperName());
            // The paper size from the config is applied first, but it is overwritten by
            // pgSettings' size on the following lines.
            pdoc.DefaultPageSettings.PaperSize = pdoc.PrinterSettings.PaperSizes[index];
          }
        }
        catch (Exception)
        {
        }

        pdoc.DefaultPageSettings.Landscape = this.objParameter.Landscape;

        // This assignment comes last and so sets the paper size that the document keeps.
        pdoc.DefaultPageSettings.PaperSize = this.pgSettings.PaperSize;

        pdoc.DefaultPageSettings.Margins = pgSettings.Margins;

      }
    }
    catch (Exception ex)
    {
      exceptionHandler.logException("An error occured when setting page settings to print dialog:" + ex.ToString());
    }

    return pdoc;
  }
  public PageSettings getPageSettings()
  {
    return this.pgSettings;
  }
  public void setupPrintPage()
  {
    try
    {
      this.setMargins();
      // The saved paper name is loaded into pgSettings before the dialog opens.
      if (objParameter != null && !objParameter.getPrintSettingsPaperName().Equals(string.Empty))
      {
        int paperKind = this.getPaperKindFromPaperName(pageSetupDialog.PageSettings, this.objParameter.getPrintSettingsPaperName());
        // pageSetupDialog.PageSettings is pgSettings, so the index refers to the same size list.
        pgSettings.PaperSize = pgSettings.PrinterSettings.PaperSizes[paperKind];
      }
      // the orientation the print uses, also before a paper name is saved
      pgSettings.Landscape = this.objParameter.Landscape;

      // übernimmt die aktuellen Print-Parameter
      pageSetupDialog.PageSettings = pgSettings;
      if (pageSetupDialog.ShowDialog() == DialogResult.OK)
      {

        // Writing the choice back to the parameter object is what later print and preview calls
        // read for paper and orientation.
        this.objParameter.setPrintSettingsPaperName(pageSetupDialog.PageSettings.PaperSize.PaperName.ToString());
        this.objParameter.Landscape = pageSetupDialog.PageSettings.Landscape;
        this.setMargins(pageSetupDialog.PageSettings);
      }

    }
    catch (Exception ex)
    {
      exceptionHandler.logException(ex.ToString());
      // Any failure in this method is reported to the user as "no printer installed".
      MessageBox.Show("Auf Ihrem System wurde keine Drucker installiert, deshalb ist die Nutzung dieser Funktion nicht möglich!", "Funktion nicht möglich!",
                       MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

  }


  /// <summary>
  /// printPreview wird in den Dokument geschrieben,
  /// der von Balance-Document Klasse überschrieben worden ist
  /// und deshalb wird der richtige Format geschrieben
  /// </summary>
  public void printingPreview()
  {

    printPrevDlg = new PrintPreviewDialog();


    // Same rule as printing: anything that is not an WELTATRODocument is rebuilt first.
    if (!(printDoc is WELTATRODocument))
    {
      if (drawMonthToDocument())
      {
        try
        {
          printPrevDlg.Document = printDoc;
          printPrevDlg.ShowDialog();
        }
        catch (Exception ex)
        {
          exceptionHandler.logException("An error occured while showing a new PrintingPreview dialog: " + ex.ToString());
        }
      }
    }
    else
    {
      try
      {
        printPrevDlg.Document = printDoc;

        // The settings are applied after the assignment, but to the same object, so the preview
        // shows them.
        printDoc = setPageSettingsToDocument(printDoc, printDoc.DefaultPageSettings);

        printPrevDlg.TopMost = true;


        printPrevDlg.WindowState = FormWindowState.Maximized;
        printPrevDlg.ShowDialog();
      }
      catch (Exception ex)
      {
        exceptionHandler.logException("An error occured while showing a new PrintingPreview dialog: " + ex.ToString());
      }
    }

  }//printingPreview()



}
}

/*
 * Repaints the chart panel and reacts to the option controls around it. updateControl picks a
 * chart controller from the selected tab key and the 3D check box. It then asks
 * prepareDiagramSettings to copy the current check box, radio button and combo states into the
 * shared ultraDiagramSettings object, clears the panel and lets the controller paint. The event
 * handlers change those controls, ultraDiagramSettings or the persisted parameter object, and most
 * of them end by calling updateControl again. Mirrored controls are kept in step with event
 * handlers detached, and every method logs its exceptions through exceptionHandler instead of
 * throwing them.
 */
namespace MyMicroBalance.UserInterface.UltraDiagramV2
{
  using Infragistics.Shared;
  using Infragistics.Win;
  using Infragistics.Win.UltraWinEditors;
  using Infragistics.Win.UltraWinTabControl;
  using MyMicroBalance.Function.Diagram;
  using MyMicroBalance.Function.Diagram.UltraDiagramV2;
  using MyMicroBalance.Properties;
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  public partial class UltraDiagramBase : UserControl
  {
    /// <summary>
    /// Nothing happens while renderingSuspended is set, so calls made during bulk setup are dropped
    /// rather than queued. Otherwise it stores the range, picks a controller, checks that something
    /// is to be shown, reads the data for the start year and repaints. Time ranges that span years
    /// still read only the start time's year.
    /// </summary>
    public void updateControl(DateTime timeRangeStartTime, DateTime timeRangeEndTime)
    {
      if (renderingSuspended)
        return;
      try
      {
        currentStartTime = timeRangeStartTime;
        currentEndTime = timeRangeEndTime;

        ultraDiagramSettings.TimeRangeStartTime = timeRangeStartTime;
        ultraDiagramSettings.TimeRangeEndTime = timeRangeEndTime;

        dataProvider.CurrentYear = timeRangeStartTime.Year;

        if (mainTabControl.SelectedTab != null && datamodel != null && dataProvider != null)
        {
          // Each tab key paired with the 3D check box picks one 3D or 2D controller type, built
          // from the current year flag, parameter, datamodel and dataProvider. If the selected tab
          // matches none of the keys, ultraDiagramControler keeps the controller from the previous
          // call.
          if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["eabartab"]) && chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyInEx3DBarChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["eabartab"]) && !chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyInEx2DBarChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["ealinetab"]) && chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyInEx3DLineChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["ealinetab"]) && !chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyInEx2DLineChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMPie"]) && chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyCategory3DPieChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMPie"]) && !chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyCategory2DPieChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMBar"]) && chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyCategory3DBarChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMBar"]) && !chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyCategory2DBarChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDBar"]) && chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraDailyCategory3DBarChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDBar"]) && !chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraDailyCategory2DBarChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDLine"]) && chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraDailyCategory3DLineChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDLine"]) && !chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraDailyCategory2DLineChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catFunnel"]) && chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyCategory3DFunnelChartControler(year, parameter, datamodel, dataProvider);
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catFunnel"]) && !chbxShow3D.Checked)
          {
            ultraDiagramControler = new UltraMonthlyCategory2DFunnelChartControler(year, parameter, datamodel, dataProvider);
          }
          // all pie charts and 3D chats dont need income and expenditures, so i have to add exceptions here
          string selectedTabKey = mainTabControl.SelectedTab.Key;
          // These tabs take income or expenditures from the rdbIncome radio button in
          // prepareDiagramSettings, so they still paint when both show-income and
          // show-expenditures are unchecked. For example, on "ealinetab" with both unchecked the
          // panel is cleared and the method returns before reading any data; on "catFunnel" it
          // paints anyway.
          bool bIsPie3DFunnel = selectedTabKey == "catPMPie" || selectedTabKey == "catFunnel" ||
                                        (selectedTabKey == "catPDBar" && chbxShow3D.Checked);
          if (!bIsPie3DFunnel && !chbxShowIncome.Checked && !chbxShowExpenditures.Checked)
          {
            ClearDiagram();
            return;
          }

          // Loads the start year's data into the provider before painting, because the controller
          // draws from dataProvider.
          dataProvider.ReadYear(timeRangeStartTime.Year);

          // The panel is cleared first so the new chart replaces the previous one instead of being
          // drawn over it.
          ClearDiagram();
          // The settings are built from the current control states at this moment, so any change
          // made by a handler before it calls updateControl is picked up here.
          ultraDiagramControler.paintDiagram(ultraChartPanel, prepareDiagramSettings(timeRangeStartTime, timeRangeEndTime));

          // Update the modern command bar state after painting the diagram
          updateModernCommandState();
        }
      }
      catch (Exception exception)
      {
        // After a failure the panel is cleared again, so it shows no chart rather than one that
        // was only partly drawn.
        exceptionHandler.logException("An error occured when updating this control: " + exception.ToString());
        ClearDiagram();
      }
    }

    /// <summary>
    /// The style colors stored here feed the background color in prepareDiagramSettings, so they
    /// must be set before the repaint below. The category tree, the comparison combos and the chart
    /// are only rebuilt once both datamodel and dataProvider exist. The repaint reuses the time
    /// range held in ultraDiagramSettings.
    /// </summary>
    public void setToDefault(StyleColors styleColors, int styleColorNumber)
    {
      try
      {
        this.styleColors = styleColors;
        this.styleColorNumber = styleColorNumber;
        if (datamodel != null && dataProvider != null)
        {
          initCategorySettings();
          initComparisonComboBox();
          updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when setting UltraDiagramBase to default: " + exception.ToString());
      }
    }

    /// <summary>
    /// The shared ultraDiagramSettings object is changed in place and returned; callers get the
    /// same instance every time. If datamodel or dataProvider is null, it is returned unchanged. If
    /// an exception occurs part way through, the partly updated object is still returned.
    /// </summary>
    private UltraDiagramSettings prepareDiagramSettings(DateTime timeRangeStartTime, DateTime timeRangeEndTime)
    {
      try
      {
        if (datamodel != null && dataProvider != null)
        {
          ultraDiagramSettings.TimeRangeStartTime = timeRangeStartTime;
          ultraDiagramSettings.TimeRangeEndTime = timeRangeEndTime;
          ultraDiagramSettings.CurrencySymbol = datamodel.PropertyConfiguration.getMainCurrencySign();
          ultraDiagramSettings.ShowBackground = chbxShowBackground.Checked;
          ultraDiagramSettings.ShowIn3D = chbxShow3D.Checked;
          // Carry-over only counts together with both income and expenditures. For example, income
          // plus carry-over without expenditures gives Income. When neither income nor
          // expenditures is checked, DiagramValueSource keeps its earlier value.
          if (chbxShowIncome.Checked && chbxShowExpenditures.Checked && chbxShowCarryOver.Checked)
          {
            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.IncomeNExpendituresNCarryOver;
          }
          else if (chbxShowIncome.Checked && chbxShowExpenditures.Checked)
          {
            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.IncomeNExpenditures;
          }
          else if (chbxShowIncome.Checked)
          {
            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
          }
          else if (chbxShowExpenditures.Checked)
          {
            ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;
          }
          ultraDiagramSettings.ShowNegativeValues = chbxShowNegativeValues.Checked;
          ultraDiagramSettings.ShowAllValuesLine = chbxShowAllValues.Checked;
          ultraDiagramSettings.ShowAllValuesPie = chbxShowAllValues3.Checked;
          ultraDiagramSettings.ShowLegend = chbxShowLegend.Checked;
          ultraDiagramSettings.ShowMainTitle = chbxShowChartTitle.Checked;
          ultraDiagramSettings.ShowXAxesDescription = chbxShowXAxesDesc.Checked;
          ultraDiagramSettings.ShowYAxesDescription = chbxShowYAxesDesc.Checked;
          ultraDiagramSettings.CompareMode = chbxActivateComparison.Checked;
          // Only an int DataValue is taken; an empty selection or any other type leaves the
          // earlier compare month in place.
          if (cmbxMonth.SelectedItem != null && cmbxMonth.SelectedItem.DataValue is int)
            ultraDiagramSettings.CompareToMonth = Convert.ToInt32(cmbxMonth.SelectedItem.DataValue);
          if (cmbxYear.SelectedItem != null && cmbxYear.SelectedItem.DataValue is int)
            ultraDiagramSettings.CompareToYear = Convert.ToInt32(cmbxYear.SelectedItem.DataValue);
          // When comparisonYear is set, its value replaces the year just read from cmbxYear.
          if (comparisonYear != null)
            ultraDiagramSettings.CompareToYear = (int)comparisonYear.Value;
          ultraDiagramSettings.ShowChartValuesInPercent = chbxShowValuesInPercent.Checked;
          ultraDiagramSettings.CategoryList = categoryTreeView1.CheckedCategories;
          ultraDiagramSettings.separateSubCategories = this.chBxSubcatSeparate1.Checked;

          // These tab-specific branches run after the general settings above, so the value source
          // they set from the radio buttons overrides the one taken from the check boxes.
          if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMPie"]))
          {
            ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;
            if (rdbIncome.Checked)
            {
              ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
            }
            else
            {
              ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;
            }
            ultraDiagramSettings.ShowAllValuesPie = chbxShowAllValues3.Checked;
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPMBar"]))
          {
            ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDBar"]) ||
                   mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDLine"]))
          {
            // The year flag switches the daily tabs to grouping by month; without it the
            // categories are grouped by day.
            if (!year)
              ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByDay;
            else
              ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByMonth;
            // Only the 3D daily bar chart takes its value source from the radio buttons. The 2D
            // daily bar and both daily line charts keep the value source from the check boxes.
            if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catPDBar"]) && chbxShow3D.Checked)
            {
              if (rdbIncome.Checked)
              {
                ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
              }
              else
              {
                ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;
              }
            }
          }
          else if (mainTabControl.SelectedTab.Equals(mainTabControl.Tabs["catFunnel"]))
          {
            ultraDiagramSettings.CategoryDiagramType = CategoryDiagramType.CategoriesByCategory;
            if (rdbIncome.Checked)
            {
              ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Income;
            }
            else
            {
              ultraDiagramSettings.DiagramValueSource = DiagramValueSource.Expenditures;
            }
          }

          // styleColorNumber indexes the listViewBack color array set through setToDefault.
          ultraDiagramSettings.BackgroundColor = styleColors.listViewBack[styleColorNumber];
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when preparing diagram settings: " + exception.ToString());
      }
      return ultraDiagramSettings;
    }

    /// <summary>
    /// Dragging with the left button rotates the 3D chart by the pointer's movement since the last
    /// event. The delta is the previous position minus the current one. For example, moving from X
    /// 100 to X 90 gives moveXAxes 10, which adds 10 to YRotation. Horizontal motion turns the Y
    /// rotation and vertical motion the X rotation. The same amounts are added to the settings, so
    /// the angle is kept for later repaints.
    /// </summary>
    private void ultraChartPanel_MouseMove(object sender, MouseEventArgs e)
    {
      try
      {
        if (e.Button == MouseButtons.Left)
        {
          int moveXAxes = mouseMoveXAxes - e.X;
          int moveYAxes = mouseMoveYAxes - e.Y;
          ultraChartPanel.Transform3D.XRotation += moveYAxes;
          ultraChartPanel.Transform3D.YRotation += moveXAxes;
          ultraDiagramSettings.XAxes3DValue += moveYAxes;
          ultraDiagramSettings.YAxes3DValue += moveXAxes;
        }
        // The position is stored on every move, including moves without a button. This way the
        // first drag step is measured from the last hover point and not from where an earlier drag
        // ended.
        mouseMoveXAxes = e.X;
        mouseMoveYAxes = e.Y;
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when ultraChartPanel_MouseMove(): " + exception.ToString());
      }
    }

    /// <summary>
    /// Switches the zoom controls and swaps group boxes 7 and 8 for the new mode. The persisted
    /// DiagShowIn3D parameter is only written while rendering is not suspended. The repaint at the
    /// end is skipped inside updateControl in the same case.
    /// </summary>
    private void chbxShow3D_CheckedValueChanged(object sender, EventArgs e)
    {
      try
      {
        if (chbxShow3D.Checked)
        {
          activate3DMode();
          grbxDisplayValues7.Visible = true;
          grbxDisplayValues8.Visible = false;
          if (!renderingSuspended)
          {
            parameter.DiagShowIn3D = true;
          }
        }
        else
        {
          deactivate3DMode();
          grbxDisplayValues7.Visible = false;
          grbxDisplayValues8.Visible = true;
          if (!renderingSuspended)
          {
            parameter.DiagShowIn3D = false;
          }
        }
        updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when 3D settings value changed: " + exception.ToString());
      }
    }

    /// <summary>
    /// Only the zoom bar and the rotation hint change; the stored rotation and zoom values in
    /// ultraDiagramSettings are left as they are.
    /// </summary>
    private void deactivate3DMode()
    {
      try
      {
        trackBarZoom.Enabled = false;
        lbl3DRotateInfo.Visible = false;
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when deactivating 3D mode: " + exception.ToString());
      }
    }

    /// <summary>
    /// Restores the zoom bar to the zoom value kept in ultraDiagramSettings, so turning 3D off and
    /// on again keeps the previous zoom.
    /// </summary>
    private void activate3DMode()
    {
      try
      {
        lbl3DRotateInfo.Visible = true;
        trackBarZoom.Enabled = true;
        trackBarZoom.Value = ultraDiagramSettings.Zooming3DValue;
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when activating 3D mode: " + exception.ToString());
      }
    }

    /// <summary>
    /// The layout is rearranged for the new tab before the chart is repainted, so the new
    /// controller paints into the rearranged layout.
    /// </summary>
    private void ultraChartTabControl_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
    {
      try
      {
        // Update the layout for the newly selected tab
        updateLayoutForTab();
        updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when user selects a chart tab: " + exception.ToString());
      }
    }

    /// <summary>
    /// Updates the layout and controls when switching between tabs
    /// </summary>
    private void updateLayoutForTab()
    {
      layoutModernDiagram();
    }

    /// <summary>
    /// Zoom is applied straight to the panel's 3D transform without a repaint. It is also saved in
    /// the settings so later repaints and activate3DMode use it.
    /// </summary>
    private void trackBarZoom_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        ultraChartPanel.Transform3D.Scale = trackBarZoom.Value;
        ultraDiagramSettings.Zooming3DValue = trackBarZoom.Value;
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when track bar value changed: " + exception.ToString());
      }
    }

    /// <summary>
    /// Acts only when the sender is an UltraCheckEditor. It enables or disables every month and
    /// year compare combo, mirrors the checked state to the other repaint check boxes and repaints.
    /// </summary>
    private void chbxCompareMode_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (sender is UltraCheckEditor)
        {
          if (((UltraCheckEditor)sender).Checked)
          {
            activateCompareMode();
          }
          else
          {
            deactivateCompareMode();
          }
          synchronizeAnyRepaintCheckState(sender);
          updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when check box value changed: " + exception.ToString());
      }
    }

    /// <summary>
    /// Every combo in both compare lists is enabled, not just the one next to the clicked check
    /// box.
    /// </summary>
    private void activateCompareMode()
    {
      try
      {
        foreach (UltraComboEditor ultraComboEditor in cmbxMonthList)
        {
          ultraComboEditor.Enabled = true;
        }
        foreach (UltraComboEditor ultraComboEditor in cmbxYearList)
        {
          ultraComboEditor.Enabled = true;
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when acitvating compare mode: " + exception.ToString());
      }
    }

    private void deactivateCompareMode()
    {
      try
      {
        foreach (UltraComboEditor ultraComboEditor in cmbxMonthList)
        {
          ultraComboEditor.Enabled = false;
        }
        foreach (UltraComboEditor ultraComboEditor in cmbxYearList)
        {
          ultraComboEditor.Enabled = false;
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when deactivating compare mode: " + exception.ToString());
      }
    }

    /// <summary>
    /// The lists are cleared first so that repeated calls, such as those from setToDefault, do not
    /// add duplicate entries. Years run from CurrentYear minus 5 to CurrentYear plus 5, kept within
    /// 1 and 9998. For example, CurrentYear 3 gives the years 1 to 8, because the lower bound is
    /// clamped. Months are always 1 to 12.
    /// </summary>
    private void initComparisonComboBox()
    {
      try
      {
        if (datamodel != null && dataProvider != null)
        {
          foreach (UltraComboEditor ultraComboEditor in cmbxMonthList)
          {
            ultraComboEditor.Items.Clear();
          }
          foreach (UltraComboEditor ultraComboEditor in cmbxYearList)
          {
            ultraComboEditor.Items.Clear();
          }
          DateTime minTime = new DateTime(Math.Max(1, dataProvider.CurrentYear - 5), 1, 1);
          DateTime maxTime = new DateTime(Math.Min(9998, dataProvider.CurrentYear + 5), 1, 1);
          foreach (UltraComboEditor ultraComboEditor in cmbxYearList)
          {
            // Both bounds are included, so an unclamped range holds eleven years.
            for (DateTime i = minTime; i.Year <= maxTime.Year; i = i.AddYears(1))
            {
              ultraComboEditor.Items.Add(i.Year);
            }
          }
          foreach (UltraComboEditor ultraComboEditor in cmbxMonthList)
          {
            for (int i = 1; i <= 12; i++)
            {
              ultraComboEditor.Items.Add(i);
            }
          }
          // Each year combo is set to the stored compare year. If that leaves no item selected,
          // the first entry is chosen, so a combo with items never ends with an empty selection.
          foreach (UltraComboEditor ultraComboEditor in cmbxYearList)
          {
            if (ultraComboEditor.Items.Count > 0)
            {
              ultraComboEditor.SelectedItem = new ValueListItem(ultraDiagramSettings.CompareToYear);
            }
            if (ultraComboEditor.SelectedItem == null && ultraComboEditor.Items.Count > 0)
            {
              ultraComboEditor.SelectedIndex = 0;
            }
          }
          // The month combos follow the same rule with the stored compare month, falling back to
          // the first month.
          foreach (UltraComboEditor ultraComboEditor in cmbxMonthList)
          {
            if (ultraComboEditor.Items.Count > 0)
            {
              ultraComboEditor.SelectedItem = new ValueListItem(ultraDiagramSettings.CompareToMonth);
            }
            if (ultraComboEditor.SelectedItem == null && ultraComboEditor.Items.Count > 0)
            {
              ultraComboEditor.SelectedIndex = 0;
            }
          }
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when initiating comparison: " + exception.ToString());
      }
    }

    /// <summary>
    /// Only cmbxYear and cmbxMonth are toggled here, and CompareMode is written directly into the
    /// settings. No repaint follows, so the chart changes at the next updateControl call.
    /// </summary>
    private void chbxActivateComparison_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        if (chbxActivateComparison.Checked)
        {
          cmbxYear.Enabled = true;
          cmbxMonth.Enabled = true;
          ultraDiagramSettings.CompareMode = true;
        }
        else
        {
          cmbxYear.Enabled = false;
          cmbxMonth.Enabled = false;
          ultraDiagramSettings.CompareMode = false;
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when user activates the compare mode: " + exception.ToString());
      }
    }

    /// <summary>
    /// The three income/expenditure radio pairs are kept identical. Their events are detached while
    /// the others are set, because each Checked change would otherwise call this handler again. The
    /// events are attached again only after the repaint. The choice is saved in
    /// DiagPieChartShowIncome.
    /// </summary>
    private void rdbInEx_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        deactivateInExRdbEvent(rdbInExButtonList);
        // The cast assumes the handler is only wired to RadioButton controls; any other sender
        // throws and is logged by the catch below.
        RadioButton radioButton = (RadioButton)sender;
        if (radioButton.Equals(rdbIncome) || radioButton.Equals(rdbIncome2) || radioButton.Equals(rdbIncome3))
        {
          rdbExpenditures.Checked = false;
          rdbExpenditures2.Checked = false;
          rdbExpenditures3.Checked = false;
          rdbIncome.Checked = true;
          rdbIncome2.Checked = true;
          rdbIncome3.Checked = true;
          parameter.DiagPieChartShowIncome = true;
        }
        else if (radioButton.Equals(rdbExpenditures) || radioButton.Equals(rdbExpenditures2) || radioButton.Equals(rdbExpenditures3))
        {
          rdbExpenditures.Checked = true;
          rdbExpenditures2.Checked = true;
          rdbExpenditures3.Checked = true;
          rdbIncome.Checked = false;
          rdbIncome2.Checked = false;
          rdbIncome3.Checked = false;
          parameter.DiagPieChartShowIncome = false;
        }
        updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
        activateInExRdbEvent(rdbInExButtonList);
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when user checkes income or expenditures for pie chart: " + exception.ToString());
      }
    }

    /// <summary>
    /// Each call binds the first control's Checked property to the Checked property of the control
    /// named after it. The income and expenditure boxes form chains from 1 through 5, and
    /// expenditure boxes 4 and 5 are bound to each other. The second month and year combos share
    /// the DataSource of the first ones.
    /// </summary>
    private void initDataBinding()
    {
      try
      {
        chbxActivateComparison.DataBindings.Add("Checked", chbxActivateComparison2, "Checked");
        chbxShowAllValues.DataBindings.Add("Checked", chbxShowAllValues2, "Checked");
        chbxShowAllValues3.DataBindings.Add("Checked", chbxShowAllValues4, "Checked");
        chbxShowCarryOver.DataBindings.Add("Checked", chbxShowCarryOver2, "Checked");
        chbxShowExpenditures.DataBindings.Add("Checked", chbxShowExpenditures2, "Checked");
        chbxShowExpenditures2.DataBindings.Add("Checked", chbxShowExpenditures3, "Checked");
        chbxShowExpenditures3.DataBindings.Add("Checked", chbxShowExpenditures4, "Checked");
        chbxShowExpenditures4.DataBindings.Add("Checked", chbxShowExpenditures5, "Checked");
        chbxShowExpenditures5.DataBindings.Add("Checked", chbxShowExpenditures4, "Checked");
        chbxShowIncome.DataBindings.Add("Checked", chbxShowIncome2, "Checked");
        chbxShowIncome2.DataBindings.Add("Checked", chbxShowIncome3, "Checked");
        chbxShowIncome3.DataBindings.Add("Checked", chbxShowIncome4, "Checked");
        chbxShowIncome4.DataBindings.Add("Checked", chbxShowIncome5, "Checked");
        chbxShowNegativeValues.DataBindings.Add("Checked", chbxShowNegativeValues2, "Checked");
        cmbxYear2.DataSource = cmbxYear.DataSource;
        cmbxMonth2.DataSource = cmbxMonth.DataSource;
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when initiating data binding: " + exception.ToString());
      }
    }

    /// <summary>
    /// The selected index of the combo that changed is copied to every combo of the same kind. The
    /// kind is found from its name: a lowercase name containing "month" selects the month list and
    /// one containing "year" selects the year list. A combo whose name contains neither is copied
    /// nowhere. The chart is only repainted while compare mode is on.
    /// </summary>
    private void cmbxCompareMode_ValueChanged(object sender, EventArgs e)
    {
      try
      {
        int i = 0;
        if (sender is UltraComboEditor)
        {
          UltraComboEditor ultraComboEditor = (UltraComboEditor)sender;
          i = ultraComboEditor.SelectedIndex;
          if (ultraComboEditor.Name.ToLower().Contains("month"))
          {
            foreach (UltraComboEditor ultraComboEditorx in cmbxMonthList)
            {
              ultraComboEditorx.SelectedIndex = i;
            }
          }
          else if (ultraComboEditor.Name.ToLower().Contains("year"))
          {
            foreach (UltraComboEditor ultraComboEditorx in cmbxYearList)
            {
              ultraComboEditorx.SelectedIndex = i;
            }
          }
          if (ultraDiagramSettings.CompareMode)
            updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
        }
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when value in compare mode cmbxs changed: " + exception.ToString());
      }
    }
    
    /// <summary>
    /// The repaint check boxes are synchronized with their events detached, so mirroring the new
    /// state does not re-enter this handler. Their events are attached again after the single
    /// repaint.
    /// </summary>
    private void cmbxAnyRepaint_CheckedChanged(object sender, EventArgs e)
    {
      try
      {
        deactivateAnyRepaintForceEvent(chbxAnyRepaintForceList);
        synchronizeAnyRepaintCheckState(sender);
        updateControl(ultraDiagramSettings.TimeRangeStartTime, ultraDiagramSettings.TimeRangeEndTime);
        activateAnyRepaintForceEvent(chbxAnyRepaintForceList);
      }
      catch (Exception exception)
      {
        exceptionHandler.logException("An error occured when a repaint forced: " + exception.ToString());
      }
    }
  }
}

/*
 * Holds one row of a correlation matrix: a post's identity, name and drainage area, plus two lists
 * indexed by matrix column, the correlation coefficient and the common observation period.
 * SetCellContent turns those two lists into four display lists (cell text, background brush,
 * foreground brush, tooltip) and assigns each through its raising setter. The input lists must be
 * filled before SetCellContent is called, because the display lists are only rebuilt there. The
 * drainage area is kept as a double but read and written as text.
 */
using Avalonia.Media;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{

    public class CorrelationMatrixViewModel : ViewModelBase
    {
        private Guid _id;
        public Guid Id
        {
            get => _id;
            set => this.RaiseAndSetIfChanged(ref _id, value);
        }

        private String _code = String.Empty;
        public string Code
        {
            get => _code;
            set => this.RaiseAndSetIfChanged(ref _code, value);
        }

        private Boolean _selected = false;
        public Boolean Selected
        {
            get => _selected;
            set => this.RaiseAndSetIfChanged(ref _selected, value);
        }

        private string _postName = String.Empty;
        public string PostName
        {
            get => _postName;
            set => this.RaiseAndSetIfChanged(ref _postName, value);
        }

        /// <summary>
        /// NaN stands for "no value". The getter formats the number with a tolerance taken from
        /// GetDesiredTolerance for that value.
        /// </summary>
        private Double _drainageArea = Double.NaN;
        public string DrainageArea
        {
            get => Strings.GetStringFromDouble(_drainageArea, Common.Evaluations.GetDesiredTolerance(_drainageArea,Resource.DesiredCapacity));
            set
            {
                // Empty text clears the value back to NaN. Text that GetLogicDouble cannot parse
                // (Flag false) leaves the old value in place and raises no change notification.
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _drainageArea, Double.NaN);
                    return;
                }
                LogicDouble tempLD = Common.Evaluations.GetLogicDouble(value);
                if (tempLD.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _drainageArea, tempLD.Value);
                }
            }
        }

        /// <summary>
        /// Parallel to CorrelationCoefficient, with one entry per matrix column. A negative period
        /// marks a cell that SetCellContent paints dim gray with empty text and an empty tooltip.
        /// </summary>
        private List<Int32> _commonObservationPeriod = new List<Int32>();
        public List<Int32> CommonObservationPeriod
        {
            get => _commonObservationPeriod;
            set => this.RaiseAndSetIfChanged(ref _commonObservationPeriod, value);
        }

        private List<Double> _correlationCoefficient = new List<Double>();
        public List<Double> CorrelationCoefficient
        {
            get => _correlationCoefficient;
            set => this.RaiseAndSetIfChanged(ref _correlationCoefficient, value);
        }


        /// <summary>
        /// The four display lists below are replaced as whole new instances by SetCellContent. A
        /// List is compared by reference in RaiseAndSetIfChanged, so changing items in place would
        /// raise no notification.
        /// </summary>
        private List<string> _cellContent = new List<string>();
        public List<string> CellContent
        {
            get => _cellContent;
            set => this.RaiseAndSetIfChanged(ref _cellContent, value);
        }

        private List<SolidColorBrush> _backgroundColor = new List<SolidColorBrush>();
        public List<SolidColorBrush> BackgroundColor
        {
            get => _backgroundColor;
            set => this.RaiseAndSetIfChanged(ref _backgroundColor, value);
        }

        private List<SolidColorBrush> _foregroundColor = new List<SolidColorBrush>();
        public List<SolidColorBrush> ForegroundColor
        {
            get => _foregroundColor;
            set => this.RaiseAndSetIfChanged(ref _foregroundColor, value);
        }

        private List<string> _toolTip = new List<string>();
        public List<string> ToolTip
        {
            get => _toolTip;
            set => this.RaiseAndSetIfChanged(ref _toolTip, value);
        }

        public void SetCellContent()
        {
            List<string> lstSetToolTip = new List<string>();
            List<SolidColorBrush> lstCellBackground = new List<SolidColorBrush>();
            List<SolidColorBrush> lstCellForeground = new List<SolidColorBrush>();
            List<string> lstCellContent = new List<string>();
            // When the two input lists differ in length, no cell is built, and all four display
            // lists are set to empty lists.
            if (this._correlationCoefficient.Count == this._commonObservationPeriod.Count)
            {
                for (int index = 0; index < this._correlationCoefficient.Count; index++)
                {
                    string strCellText = String.Empty;
                    SolidColorBrush brushCellBackground = null;
                    string strToolTip = String.Empty;
                    if (this._commonObservationPeriod[index] >= 0)
                    {
                        if (Double.IsNaN(_correlationCoefficient[index]))
                        {
                            strCellText = "--";
                        }
                        else
                        {
                            // Coloring is chosen by |r| and the period. |r| below 0.7 leaves the
                            // background null. A period under 6 gives Yellow whatever |r| is (for
                            // example 0.95 with period 4). Otherwise the steps are LightCyan from
                            // 0.7, LightSkyBlue from 0.8 and DodgerBlue from 0.9, so 0.85 with
                            // period 10 ends on LightSkyBlue.
                            if (Math.Abs(_correlationCoefficient[index]) >= 0.7)
                            {
                                if (this._commonObservationPeriod[index] < 6)
                                {
                                    brushCellBackground = new SolidColorBrush(Colors.Yellow);
                                }
                                else
                                {
                                    brushCellBackground = new SolidColorBrush(Colors.LightCyan);
                                    if (Math.Abs(_correlationCoefficient[index]) >= 0.8)
                                    {
                                        brushCellBackground = new SolidColorBrush(Colors.LightSkyBlue);
                                        if (Math.Abs(_correlationCoefficient[index]) >= 0.9)
                                        {
                                            brushCellBackground = new SolidColorBrush(Colors.DodgerBlue);
                                        }
                                    }
                                }
                            }
                            strCellText = Strings.GetStringFromDouble(_correlationCoefficient[index], Resource.DesiredCapacity);
                            strToolTip = Resource.Text(Resource.Key.DataGrid_ToolTip_CorrelationCoefficient) + strCellText;
                        }
                        String strCommonObservationPeriod = Common.StringHandle.Strings.GetStringFromInteger(this._commonObservationPeriod[index], true);
                        // The period is always appended, so a cell reads "<coefficient> /
                        // <period>", or "-- / <period>" when the coefficient is NaN.
                        strCellText = strCellText + " / " + strCommonObservationPeriod;
                        strToolTip = strToolTip + "\n" + Resource.Text(Resource.Key.DataGrid_ToolTip_CommonObservationPeriod) + strCommonObservationPeriod;
                        // For a NaN coefficient the tooltip built above is discarded, so only the
                        // cell text shows the period.
                        if (Double.IsNaN(_correlationCoefficient[index]))
                        {
                            strToolTip = String.Empty;
                        }
                    }
                    else
                    {
                        brushCellBackground = new SolidColorBrush(Colors.DimGray);
                    }
                    // Exactly one entry is added to each of the four lists per index, which keeps
                    // them parallel for the grid's columns.
                    lstCellContent.Add(strCellText);
                    lstCellBackground.Add(brushCellBackground);
                    // The foreground is black for every cell, including the dim gray ones.
                    lstCellForeground.Add(new SolidColorBrush(Colors.Black));
                    lstSetToolTip.Add(strToolTip);
                }
            }
            this.CellContent = lstCellContent;
            this.BackgroundColor = lstCellBackground;
            this.ForegroundColor = lstCellForeground;
            this.ToolTip = lstSetToolTip;
        }

        public CorrelationMatrixViewModel()
        {
            // Конструктор по умолчанию, необходимый для инициализации класса CorrelationMatrixViewModel
        }

    }
}

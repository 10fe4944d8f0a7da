/*
 * Wraps a River record for editing. It copies the record's fields into notifying properties and
 * builds a fresh River back from them through GetRiver. Measurements are held as doubles, with NaN
 * meaning empty, and the type and counts as ints, with -1 meaning empty. The bound properties
 * themselves are strings that parse their input on set. The double properties keep the last typed
 * text and echo it back while the public InEditByUser flag is true; otherwise they rebuild the
 * text from the number. The integer properties have no such cache, and Code can be saved and
 * restored around an edit.
 */
using System;
using ReactiveUI;
using Zenravo.Common.DataTypes;
using Zenravo.Common;
using Zenravo.Common.StringHandle;

namespace Zenravo.HydroMaster.Avalonia.ViewModels;

public class RiversViewModel : ViewModelBase
{
    /// <summary>
    /// This is a plain field that raises no notification. Only the double properties read it, to
    /// choose between typed text and text rebuilt from the number.
    /// </summary>
    public bool InEditByUser = false;

    /// <summary>
    /// Every value is assigned through its public setter, so the numbers make a round trip through
    /// text. Any text that does not parse leaves its field at the NaN or -1 default.
    /// </summary>
    public RiversViewModel(River GivenRiver) : base()
    {
        InEditByUser = false;

        Selected = GivenRiver.Selected;
        Code = GivenRiver.Code;
        Type = Zenravo.Common.StringHandle.Strings.GetStringFromInteger(GivenRiver.Type, true);
        RiverName = GivenRiver.Name;
        OwnerCode = GivenRiver.OwnerCode;   
        // The one-argument GetStringFromDouble is used here, while the getters pass a tolerance
        // from Resource.DesiredCapacity. The stored double is whatever GetLogicDouble parses from
        // this text.
        MouthDistance = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(GivenRiver.MouthDistance);
        AreaTotal = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(GivenRiver.AreaTotal);
        AreaUSSR = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(GivenRiver.AreaUSSR);
        LengthTotal = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(GivenRiver.LenghtTotal);
        LengthUSSR = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(GivenRiver.LenghtUSSR);
        ParentRiverCount = Zenravo.Common.StringHandle.Strings.GetStringFromInteger(GivenRiver.ParentRiverCount, true);
        ParentRiverLength = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(GivenRiver.ParenRiverLength);
        LakeCount = Zenravo.Common.StringHandle.Strings.GetStringFromInteger(GivenRiver.LakeCount, true);
        LakeArea = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(GivenRiver.LakeArea);
        // These two strings are copied as they are, with no parsing.
        ExtendedProperty    = GivenRiver.ExtendedProperty;
        NaturalResourceMinistryName = GivenRiver.NaturalResourceMinistryName;
    }    

    private bool _selected; 
    public bool Selected 
    { 
        get => _selected;
        set => this.RaiseAndSetIfChanged(ref _selected, value);
    }

    /// <summary>
    /// _previousCode holds the snapshot taken by SavePreviousCode and starts empty.
    /// </summary>
    private string _code = string.Empty;
    private string _previousCode = string.Empty;
    public string GetPreviousCode()
    {
        return _previousCode;
    }

    public void RestorePreviousCode()
    {
        // Goes through the Code setter, so restoring raises a notification when the code differs.
        // Without an earlier SavePreviousCode, it sets Code back to the empty initial snapshot.
        Code = _previousCode;
    }

    public void SavePreviousCode()
    {
        // Writes the backing field directly and raises nothing. Call it before an edit so
        // RestorePreviousCode has a value to return to.
        _previousCode = _code;
    }
    public string Code 
    { 
        get => _code;
        set => this.RaiseAndSetIfChanged(ref _code, value);
    }

    /// <summary>
    /// -1 stands for no type, both at start and after the text is cleared.
    /// </summary>
    private int _type = -1;
    public string Type
    {
        // There is no edit cache, so the getter always formats the stored int and rejected text is
        // not echoed back the way the double properties echo it.
        get => Zenravo.Common.StringHandle.Strings.GetStringFromInteger(_type, true);
        set
        {
            // Parsed before the empty check. For empty text this result is replaced with a
            // successful -1, so clearing stores -1 instead of being rejected.
            LogicInteger TmpLogicInteger = Evaluations.GetLogicInteger(value);

            if (value == String.Empty)
            {
                TmpLogicInteger = new(true, -1);
            }
            // Only a successful parse or the empty case changes _type, and a notification is
            // raised only when the int actually differs.
            if (TmpLogicInteger.Flag)
            {
                this.RaiseAndSetIfChanged(ref _type, TmpLogicInteger.Value);
            }

        }
    }

    private string _riverName = string.Empty; 

    public string RiverName 
    { 
        get => _riverName;
        set => this.RaiseAndSetIfChanged(ref _riverName, value);
    }

    private string _ownerCode = string.Empty;
    public string OwnerCode 
    { 
        get => _ownerCode;
        set => this.RaiseAndSetIfChanged(ref _ownerCode, value);
    }

    /// <summary>
    /// NaN means no area. The temp string carries the typed text used in edit mode.
    /// </summary>
    private double _areaTotal = Double.NaN;
    private string _areaTotalTemp = String.Empty;
    public string AreaTotal
    {
        get
        {
            if (InEditByUser)
            {
                return _areaTotalTemp;
            }
            // Outside editing, the text is rebuilt from the number and cached, which replaces any
            // rejected text left over from editing.
            _areaTotalTemp = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(_areaTotal, Evaluations.GetDesiredTolerance(_areaTotal, Resource.DesiredCapacity));
            return _areaTotalTemp;
        }

        set
        {
            // Cached before validation, so rejected text is still returned while editing.
            _areaTotalTemp = value;
            if (value == String.Empty)
            {
                // Clearing to NaN raises nothing when the value is already NaN, because
                // double.Equals treats NaN as equal to itself.
                this.RaiseAndSetIfChanged(ref _areaTotal, Double.NaN);
                return;
            }
            LogicDouble TmpAreaTotal = Evaluations.GetLogicDouble(value);
            // A rejected parse keeps the previous area and raises no notification.
            if (TmpAreaTotal.Flag)
            {
                this.RaiseAndSetIfChanged(ref _areaTotal, TmpAreaTotal.Value);
            }
        }
    }

    private double _areaUSSR = Double.NaN;
    private string _areaUSSRTemp = String.Empty;
    
    public string AreaUSSR
    {
        get
        {
           
            if (InEditByUser)
            {
                return _areaUSSRTemp;
            }
            _areaUSSRTemp = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(_areaUSSR, Evaluations.GetDesiredTolerance(_areaUSSR, Resource.DesiredCapacity));
            return _areaUSSRTemp;
        }

        set
        {
            _areaUSSRTemp = value;
            if (value == String.Empty)
            {
                this.RaiseAndSetIfChanged(ref _areaUSSR, Double.NaN);
                return;
            }
            LogicDouble TmpAreaUSSR = Evaluations.GetLogicDouble(value);
            if (TmpAreaUSSR.Flag)
            {
                // RaiseAndSetIfChanged takes the caller's name, so this change is announced as
                // AreaUSSR.
                this.RaiseAndSetIfChanged(ref _areaUSSR, TmpAreaUSSR.Value);
                
            }
        }
    }

    private double _lengthTotal = Double.NaN;
    private string _lengthTotalTemp = String.Empty;
    
    public string LengthTotal
    {
        get
        {
           
            if (InEditByUser)
            {
                return _lengthTotalTemp;
            }
            _lengthTotalTemp = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(_lengthTotal, Evaluations.GetDesiredTolerance(_lengthTotal, Resource.DesiredCapacity));
            return _lengthTotalTemp;
        }

        set
        {
            _lengthTotalTemp = value;
            // null is not string.Empty, so it skips the clearing branch and goes to
            // GetLogicDouble.
            if (value == String.Empty)
            {
                this.RaiseAndSetIfChanged(ref _lengthTotal, Double.NaN);
                return;
            }
            LogicDouble TmpLengthTotal = Evaluations.GetLogicDouble(value);
            if (TmpLengthTotal.Flag)
            {
                // Kept in _lengthTotal and written back as LenghtTotal by GetRiver.
                this.RaiseAndSetIfChanged(ref _lengthTotal, TmpLengthTotal.Value);
             
            }
        }
    }

    private double _lengthUSSR = Double.NaN;
    private string _lengthUSSRTemp = String.Empty;
    
    public string LengthUSSR
    {
        get
        {
           
            if (InEditByUser)
            {
                return _lengthUSSRTemp;
            }
            _lengthUSSRTemp = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(_lengthUSSR, Evaluations.GetDesiredTolerance(_lengthUSSR, Resource.DesiredCapacity));
            return _lengthUSSRTemp;
        }

        set
        {
            _lengthUSSRTemp = value;
            if (value == String.Empty)
            {
                this.RaiseAndSetIfChanged(ref _lengthUSSR, Double.NaN);
                return;
            }
            LogicDouble TmpLengthUSSR = Evaluations.GetLogicDouble(value);
            // No range check is made here; whatever GetLogicDouble accepts is stored.
            if (TmpLengthUSSR.Flag)
            {
                this.RaiseAndSetIfChanged(ref _lengthUSSR, TmpLengthUSSR.Value);
                
            }
        }
    }

    private double _mouthDistance = Double.NaN;
    private string _mouthDistanceTemp = String.Empty;
    
    public string MouthDistance
    {
        get
        {
           
            // When editing starts, this returns the text cached by the last non-editing read until
            // the setter runs.
            if (InEditByUser)
            {
                return _mouthDistanceTemp;
            }
            _mouthDistanceTemp = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(_mouthDistance, Evaluations.GetDesiredTolerance(_mouthDistance, Resource.DesiredCapacity));
            return _mouthDistanceTemp;
        }

        set
        {
            _mouthDistanceTemp = value;
            if (value == String.Empty)
            {
                this.RaiseAndSetIfChanged(ref _mouthDistance, Double.NaN);
                return;
            }
            LogicDouble TmpMouthDistance = Evaluations.GetLogicDouble(value);
            if (TmpMouthDistance.Flag)
            {
                this.RaiseAndSetIfChanged(ref _mouthDistance, TmpMouthDistance.Value);
                
            }
        }
    }
    /// <summary>
    /// -1 marks an unknown count. Empty text stores -1, so no count and a count of zero stay
    /// distinct.
    /// </summary>
    private int _parentRiverCount = -1;
    public string ParentRiverCount
    {
        get => Zenravo.Common.StringHandle.Strings.GetStringFromInteger(_parentRiverCount, true);
        set
        {
            LogicInteger TmpLogicInteger = Evaluations.GetLogicInteger(value);

            if (value == String.Empty)
            {
                TmpLogicInteger = new(true, -1);
            }
            if (TmpLogicInteger.Flag)
            {
                this.RaiseAndSetIfChanged(ref _parentRiverCount, TmpLogicInteger.Value);
            }

        }
    }

    private double _parentRiverLength = Double.NaN;
    private string _parentRiverLengthTemp = String.Empty;
  
    public string ParentRiverLength
    {
        get
        {
          
            if (InEditByUser)
            {
                return _parentRiverLengthTemp;
            }
            // Reading has a side effect: it overwrites _parentRiverLengthTemp with the formatted
            // number.
            _parentRiverLengthTemp = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(_parentRiverLength, Evaluations.GetDesiredTolerance(_parentRiverLength, Resource.DesiredCapacity));
            return _parentRiverLengthTemp;
        }

        set
        {
            _parentRiverLengthTemp = value;
            if (value == String.Empty)
            {
                this.RaiseAndSetIfChanged(ref _parentRiverLength, Double.NaN);
                return;
            }
            LogicDouble TmpParentRiverLength = Evaluations.GetLogicDouble(value);
            if (TmpParentRiverLength.Flag)
            {
                this.RaiseAndSetIfChanged(ref _parentRiverLength, TmpParentRiverLength.Value);
               
            }
        }
    }

    private int _lakeCount = -1;
    public string LakeCount
    {
        get => Zenravo.Common.StringHandle.Strings.GetStringFromInteger(_lakeCount, true);
        set
        {
            // Follows the same -1 convention as ParentRiverCount: empty text stores -1, and other
            // text is stored only when GetLogicInteger sets Flag.
            LogicInteger TmpLogicInteger = Evaluations.GetLogicInteger(value);

            if (value == String.Empty)
            {
                TmpLogicInteger = new(true, -1);
            }
            if (TmpLogicInteger.Flag)
            {
                this.RaiseAndSetIfChanged(ref _lakeCount, TmpLogicInteger.Value);
            }

        }
    }

    private double _lakeArea = Double.NaN;
    private string _lakeAreaTemp = String.Empty;
  
    public string LakeArea
    {
        get
        {
            
            if (InEditByUser)
            {
                return _lakeAreaTemp;
            }
            _lakeAreaTemp = Zenravo.Common.StringHandle.Strings.GetStringFromDouble(_lakeArea, Evaluations.GetDesiredTolerance(_lakeArea, Resource.DesiredCapacity));
            return _lakeAreaTemp;
        }

        set
        {
            _lakeAreaTemp = value;
            if (value == String.Empty)
            {
                this.RaiseAndSetIfChanged(ref _lakeArea, Double.NaN);
                return;
            }
            LogicDouble TmpLakeArea = Evaluations.GetLogicDouble(value);
            // A rejected entry keeps the last accepted area, and GetRiver returns that number, not
            // the typed text.
            if (TmpLakeArea.Flag)
            {
                this.RaiseAndSetIfChanged(ref _lakeArea, TmpLakeArea.Value);
             
            }
        }
    }

    private string _extendedProperty = string.Empty;
    public string ExtendedProperty
    {
        get => _extendedProperty;
        set => this.RaiseAndSetIfChanged(ref _extendedProperty, value);
    }

    private string _naturalResourceMinistryName = string.Empty;
    public string NaturalResourceMinistryName
    {
        get => _naturalResourceMinistryName;
        set => this.RaiseAndSetIfChanged(ref _naturalResourceMinistryName, value);
    }

    /// <summary>
    /// The child counts live only in this view model: the constructor leaves them at zero and
    /// GetRiver does not include them.
    /// </summary>
    private int _childrenPostCount = 0;
    public int ChildrenPostCount
    {
        get => _childrenPostCount;
        set => this.RaiseAndSetIfChanged(ref _childrenPostCount, value);
    }

    private int _childrenRiverCount = 0;
    public int ChildrenRiverCount
    {
        get => _childrenRiverCount;
        set => this.RaiseAndSetIfChanged(ref _childrenRiverCount, value);
    }
    public River GetRiver
    {
        get
        {
            // Builds a new River on every read from the backing fields, never from the display
            // strings. NaN and -1 pass through for empty values, and any unparsed text left in an
            // edit cache is dropped.
            return new River
            {  
                     
                     AreaTotal = _areaTotal, 
                     AreaUSSR = _areaUSSR, 
                     Code = _code, 
                     ExtendedProperty = _extendedProperty, 
                     LakeArea = _lakeArea, 
                     LakeCount = _lakeCount, 
                     LenghtTotal = _lengthTotal, 
                     LenghtUSSR = _lengthUSSR, 
                     MouthDistance = _mouthDistance, 
                     Name = _riverName, 
                     NaturalResourceMinistryName = _naturalResourceMinistryName, 
                     OwnerCode = _ownerCode, 
                     ParenRiverLength = _parentRiverLength, 
                     ParentRiverCount = _parentRiverCount, 
                     Selected = _selected, 
                     Type = _type
                     
            };
        }
    }
}

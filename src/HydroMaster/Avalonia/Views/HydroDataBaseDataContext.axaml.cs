/*
 * Exposes fifty boolean flags on a UserControl whose values follow matching view-model properties,
 * and lets callers read them back by a numeric index. Each flag is a bool attached property
 * registered on this class and paired with a read-only instance getter. The constructor stores the
 * given view model as DataContext and binds each flag to its ProlongedDataTypeFlag_ counterpart.
 * GetFlag then maps indices 0 to 49 onto the getters in the order the properties are declared, and
 * any other index yields false. No code here writes a flag directly, so values arrive only through
 * the bindings.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using ReactiveUI;


namespace Zenravo.HydroMaster.Avalonia.Views;
using Avalonia = global::Avalonia;

/// <summary>
/// Serves as the carrier for the flag properties and as the binding target that keeps them in step
/// with a HydroDataBaseViewModel. The only constructor takes that view model, so an instance cannot
/// be created without one.
/// </summary>
public class HydroDataBaseDataContext : UserControl
{
    /// <summary>
    /// RegisterAttached names this class as owner, Control as host and bool as value type, so the
    /// flag may be attached to any Control, not just this one. No default value is supplied, so the
    /// flag starts as false. Every property below follows this same pattern.
    /// </summary>
    public static readonly AttachedProperty<bool> QYearAverageFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QYearAverageFlag");
    /// <summary>
    /// The getter reads only this control's own value. A value attached to another Control has to
    /// be read through that control instead. There is no setter, so the flag changes through the
    /// binding made in the constructor or through SetValue.
    /// </summary>
    public bool QYearAverageFlag => GetValue(QYearAverageFlagProperty);

    /// <summary>
    /// GetFlag returns this as index 1. The pairs are declared in the same order in which GetFlag
    /// numbers them, so a flag's index can be read off here. The declaration order itself has no
    /// effect; only the case labels in GetFlag decide the mapping.
    /// </summary>
    public static readonly AttachedProperty<bool> QMomentYearMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMomentYearMaxFlag");
    public bool QMomentYearMaxFlag => GetValue(QMomentYearMaxFlagProperty);

    public static readonly AttachedProperty<bool> QMomentYearMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMomentYearMinFlag");
    public bool QMomentYearMinFlag => GetValue(QMomentYearMinFlagProperty);

    public static readonly AttachedProperty<bool> QMomentSummerMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMomentSummerMinFlag");
    public bool QMomentSummerMinFlag => GetValue(QMomentSummerMinFlagProperty);

    public static readonly AttachedProperty<bool> QMomentWinterMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMomentWinterMinFlag");
    public bool QMomentWinterMinFlag => GetValue(QMomentWinterMinFlagProperty);

    /// <summary>
    /// With the two that follow, this makes up indices 5, 6 and 7 in GetFlag: the year, summer and
    /// winter variants, in that order.
    /// </summary>
    public static readonly AttachedProperty<bool> QMonthYearMinAverageFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonthYearMinAverageFlag");
    public bool QMonthYearMinAverageFlag => GetValue(QMonthYearMinAverageFlagProperty);

    public static readonly AttachedProperty<bool> QMonthSummerMinAverageFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonthSummerMinAverageFlag");
    public bool QMonthSummerMinAverageFlag => GetValue(QMonthSummerMinAverageFlagProperty);

    public static readonly AttachedProperty<bool> QMonthWinterMinAverageFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonthWinterMinAverageFlag");
    public bool QMonthWinterMinAverageFlag => GetValue(QMonthWinterMinAverageFlagProperty);

    /// <summary>
    /// Indices 8, 9 and 10 in GetFlag, again in year, summer, winter order, like the
    /// QMonth...MinAverage group above.
    /// </summary>
    public static readonly AttachedProperty<bool> Q30DaysYearMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "Q30DaysYearMinFlag");
    public bool Q30DaysYearMinFlag => GetValue(Q30DaysYearMinFlagProperty);

    public static readonly AttachedProperty<bool> Q30DaysSummerMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "Q30DaysSummerMinFlag");
    public bool Q30DaysSummerMinFlag => GetValue(Q30DaysSummerMinFlagProperty);

    public static readonly AttachedProperty<bool> Q30DaysWinterMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "Q30DaysWinterMinFlag");
    public bool Q30DaysWinterMinFlag => GetValue(Q30DaysWinterMinFlagProperty);

    /// <summary>
    /// Starts the twelve QMonth_ flags, which GetFlag numbers 11 to 22. The index of QMonth_NN is
    /// NN plus 10, so QMonth_01 is 11 and QMonth_12 is 22.
    /// </summary>
    public static readonly AttachedProperty<bool> QMonth_01FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_01Flag");
    public bool QMonth_01Flag => GetValue(QMonth_01FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_02FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_02Flag");
    public bool QMonth_02Flag => GetValue(QMonth_02FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_03FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_03Flag");
    public bool QMonth_03Flag => GetValue(QMonth_03FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_04FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_04Flag");
    public bool QMonth_04Flag => GetValue(QMonth_04FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_05FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_05Flag");
    public bool QMonth_05Flag => GetValue(QMonth_05FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_06FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_06Flag");
    public bool QMonth_06Flag => GetValue(QMonth_06FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_07FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_07Flag");
    public bool QMonth_07Flag => GetValue(QMonth_07FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_08FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_08Flag");
    public bool QMonth_08Flag => GetValue(QMonth_08FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_09FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_09Flag");
    public bool QMonth_09Flag => GetValue(QMonth_09FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_10FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_10Flag");
    public bool QMonth_10Flag => GetValue(QMonth_10FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_11FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_11Flag");
    public bool QMonth_11Flag => GetValue(QMonth_11FlagProperty);

    public static readonly AttachedProperty<bool> QMonth_12FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QMonth_12Flag");
    public bool QMonth_12Flag => GetValue(QMonth_12FlagProperty);

    /// <summary>
    /// Indices 23 to 27 in GetFlag cover the QRainFlood and RainFloodRunoffDepth flags in the order
    /// declared here. The two Before variants sit at 25 and 27, so they are not next to each other.
    /// </summary>
    public static readonly AttachedProperty<bool> QRainFloodMomentMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QRainFloodMomentMaxFlag");
    public bool QRainFloodMomentMaxFlag => GetValue(QRainFloodMomentMaxFlagProperty);

    public static readonly AttachedProperty<bool> QRainFloodMaxAveragePerDayFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QRainFloodMaxAveragePerDayFlag");
    public bool QRainFloodMaxAveragePerDayFlag => GetValue(QRainFloodMaxAveragePerDayFlagProperty);

    public static readonly AttachedProperty<bool> QRainFloodBeforeFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QRainFloodBeforeFlag");
    public bool QRainFloodBeforeFlag => GetValue(QRainFloodBeforeFlagProperty);

    public static readonly AttachedProperty<bool> RainFloodRunoffDepthFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "RainFloodRunoffDepthFlag");
    public bool RainFloodRunoffDepthFlag => GetValue(RainFloodRunoffDepthFlagProperty);

    public static readonly AttachedProperty<bool> RainFloodRunoffDepthBeforeFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "RainFloodRunoffDepthBeforeFlag");
    public bool RainFloodRunoffDepthBeforeFlag => GetValue(RainFloodRunoffDepthBeforeFlagProperty);

    /// <summary>
    /// The spring-flood group takes indices 28 to 30. It has no Before variant, so it holds three
    /// flags where the rain-flood group holds five.
    /// </summary>
    public static readonly AttachedProperty<bool> QSpringFloodMomentMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QSpringFloodMomentMaxFlag");
    public bool QSpringFloodMomentMaxFlag => GetValue(QSpringFloodMomentMaxFlagProperty);

    public static readonly AttachedProperty<bool> QSpringFloodMaxAveragePerDayFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "QSpringFloodMaxAveragePerDayFlag");
    public bool QSpringFloodMaxAveragePerDayFlag => GetValue(QSpringFloodMaxAveragePerDayFlagProperty);

    public static readonly AttachedProperty<bool> SpringFloodRunoffDepthFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "SpringFloodRunoffDepthFlag");
    public bool SpringFloodRunoffDepthFlag => GetValue(SpringFloodRunoffDepthFlagProperty);

    /// <summary>
    /// The thirteen Level flags take indices 31 to 43 in GetFlag. Within each kind, Max comes
    /// before Min and High before Low. For example, LevelSpringIceDriftMax is 34 and
    /// LevelSpringIceDriftMin is 35.
    /// </summary>
    public static readonly AttachedProperty<bool> LevelYearAverageFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelYearAverageFlag");
    public bool LevelYearAverageFlag => GetValue(LevelYearAverageFlagProperty);

    public static readonly AttachedProperty<bool> LevelYearMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelYearMaxFlag");
    public bool LevelYearMaxFlag => GetValue(LevelYearMaxFlagProperty);

    public static readonly AttachedProperty<bool> LevelYearMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelYearMinFlag");
    public bool LevelYearMinFlag => GetValue(LevelYearMinFlagProperty);

    public static readonly AttachedProperty<bool> LevelSpringIceDriftMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelSpringIceDriftMaxFlag");
    public bool LevelSpringIceDriftMaxFlag => GetValue(LevelSpringIceDriftMaxFlagProperty);

    public static readonly AttachedProperty<bool> LevelSpringIceDriftMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelSpringIceDriftMinFlag");
    public bool LevelSpringIceDriftMinFlag => GetValue(LevelSpringIceDriftMinFlagProperty);

    public static readonly AttachedProperty<bool> LevelOpenWaterMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelOpenWaterMaxFlag");
    public bool LevelOpenWaterMaxFlag => GetValue(LevelOpenWaterMaxFlagProperty);

    public static readonly AttachedProperty<bool> LevelOpenWaterMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelOpenWaterMinFlag");
    public bool LevelOpenWaterMinFlag => GetValue(LevelOpenWaterMinFlagProperty);

    public static readonly AttachedProperty<bool> LevelIceHighFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelIceHighFlag");
    public bool LevelIceHighFlag => GetValue(LevelIceHighFlagProperty);

    public static readonly AttachedProperty<bool> LevelIceLowFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelIceLowFlag");
    public bool LevelIceLowFlag => GetValue(LevelIceLowFlagProperty);

    public static readonly AttachedProperty<bool> LevelGlaciationMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelGlaciationMaxFlag");
    public bool LevelGlaciationMaxFlag => GetValue(LevelGlaciationMaxFlagProperty);

    public static readonly AttachedProperty<bool> LevelGlaciationMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelGlaciationMinFlag");
    public bool LevelGlaciationMinFlag => GetValue(LevelGlaciationMinFlagProperty);

    public static readonly AttachedProperty<bool> LevelAutumnIceDriftMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelAutumnIceDriftMaxFlag");
    public bool LevelAutumnIceDriftMaxFlag => GetValue(LevelAutumnIceDriftMaxFlagProperty);

    public static readonly AttachedProperty<bool> LevelAutumnIceDriftMinFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "LevelAutumnIceDriftMinFlag");
    public bool LevelAutumnIceDriftMinFlag => GetValue(LevelAutumnIceDriftMinFlagProperty);

    /// <summary>
    /// Index 44, sitting alone between the Level group and the UserValue group.
    /// </summary>
    public static readonly AttachedProperty<bool> IceThicknessMaxFlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "IceThicknessMaxFlag");
    public bool IceThicknessMaxFlag => GetValue(IceThicknessMaxFlagProperty);

    /// <summary>
    /// UserValue_1 to UserValue_5 take indices 45 to 49, so UserValue_N is N plus 44. Index 49 is
    /// the highest that GetFlag recognises.
    /// </summary>
    public static readonly AttachedProperty<bool> UserValue_1FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "UserValue_1Flag");
    public bool UserValue_1Flag => GetValue(UserValue_1FlagProperty);

    public static readonly AttachedProperty<bool> UserValue_2FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "UserValue_2Flag");
    public bool UserValue_2Flag => GetValue(UserValue_2FlagProperty);

    public static readonly AttachedProperty<bool> UserValue_3FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "UserValue_3Flag");
    public bool UserValue_3Flag => GetValue(UserValue_3FlagProperty);    
    
    public static readonly AttachedProperty<bool> UserValue_4FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "UserValue_4Flag");
    public bool UserValue_4Flag => GetValue(UserValue_4FlagProperty);    
    
    public static readonly AttachedProperty<bool> UserValue_5FlagProperty = AvaloniaProperty.RegisterAttached<HydroDataBaseDataContext, Control, bool>(
            "UserValue_5Flag");
    public bool UserValue_5Flag => GetValue(UserValue_5FlagProperty);



    /// <summary>
    /// The argument is used only as DataContext. If it is null, the bindings have no source object
    /// to read, so the flags keep their default false.
    /// </summary>
    public HydroDataBaseDataContext(HydroDataBaseViewModel hydroDataBaseViewModel)
    {
        // Assigning DataContext gives the bindings below their source. A Binding built with only a
        // path and no Source resolves that path against the control's DataContext. It also follows
        // any later replacement of DataContext, so assigning a different view model afterwards
        // re-points every flag at once.
        DataContext = hydroDataBaseViewModel;
        
        // Each flag is bound OneWay, so changes on the view model update the control. A value set
        // on the control never flows back to the view model. The paths use nameof, so renaming a
        // view model property breaks the build instead of silently leaving a flag at false. Every
        // flag property declared above needs exactly one line here; one without a binding stays false
        // forever. These lines are independent of each other, so their order does not matter.
        Bind(IceThicknessMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_IceThicknessMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        // Avalonia.Data.Binding resolves through the alias declared after the namespace line,
        // which points at global::Avalonia. Inside namespace Zenravo.HydroMaster.Avalonia.Views,
        // the bare name Avalonia would otherwise find the enclosing Zenravo.HydroMaster.Avalonia
        // namespace, and Avalonia.Data would not resolve to the library.
        Bind(LevelAutumnIceDriftMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelAutumnIceDriftMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelAutumnIceDriftMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelAutumnIceDriftMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelGlaciationMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelGlaciationMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelGlaciationMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelGlaciationMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelIceHighFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelIceHigh)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelIceLowFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelIceLow)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelOpenWaterMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelOpenWaterMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelOpenWaterMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelOpenWaterMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelSpringIceDriftMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelSpringIceDriftMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelSpringIceDriftMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelSpringIceDriftMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelYearAverageFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelYearAverage)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelYearMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelYearMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(LevelYearMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_LevelYearMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(Q30DaysSummerMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_Q30DaysSummerMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(Q30DaysWinterMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_Q30DaysWinterMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(Q30DaysYearMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_Q30DaysYearMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMomentSummerMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMomentSummerMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMomentWinterMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMomentWinterMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMomentYearMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMomentYearMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMomentYearMinFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMomentYearMin)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonthSummerMinAverageFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonthSummerMinAverage)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonthWinterMinAverageFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonthWinterMinAverage)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonthYearMinAverageFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonthYearMinAverage)){Mode = Avalonia.Data.BindingMode.OneWay});
        // These twelve lines pair QMonth_NN with ProlongedDataTypeFlag_QMonth_NN. Because every
        // month name exists on both sides, a mismatched digit would still compile and would show
        // one month's view-model value under another month's index.
        Bind(QMonth_01FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_01)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_02FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_02)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_03FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_03)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_04FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_04)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_05FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_05)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_06FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_06)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_07FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_07)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_08FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_08)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_09FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_09)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_10FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_10)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_11FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_11)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QMonth_12FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QMonth_12)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QRainFloodBeforeFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QRainFloodBefore)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QRainFloodMaxAveragePerDayFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QRainFloodMaxAveragePerDay)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QRainFloodMomentMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QRainFloodMomentMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QSpringFloodMaxAveragePerDayFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QSpringFloodMaxAveragePerDay)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(QSpringFloodMomentMaxFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QSpringFloodMomentMax)){Mode = Avalonia.Data.BindingMode.OneWay});
        // Each binding follows one naming rule: the view-model property is ProlongedDataTypeFlag_
        // plus the flag name without its Flag suffix. For example, QYearAverageFlag reads
        // ProlongedDataTypeFlag_QYearAverage.
        Bind(QYearAverageFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_QYearAverage)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(RainFloodRunoffDepthBeforeFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_RainFloodRunoffDepthBefore)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(RainFloodRunoffDepthFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_RainFloodRunoffDepth)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(SpringFloodRunoffDepthFlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_SpringFloodRunoffDepth)){Mode = Avalonia.Data.BindingMode.OneWay});
        // UserValue_N binds to ProlongedDataTypeFlag_UserValue_N for N from 1 to 5, matching
        // GetFlag indices 45 to 49.
        Bind(UserValue_1FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_UserValue_1)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(UserValue_2FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_UserValue_2)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(UserValue_3FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_UserValue_3)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(UserValue_4FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_UserValue_4)){Mode = Avalonia.Data.BindingMode.OneWay});
        Bind(UserValue_5FlagProperty, new Avalonia.Data.Binding(nameof(HydroDataBaseViewModel.ProlongedDataTypeFlag_UserValue_5)){Mode = Avalonia.Data.BindingMode.OneWay});
    }
    
    /// <summary>
    /// Returns the flag at the given index by reading its current bound value on each call; nothing
    /// is cached. A call made after the view model changes therefore sees the new value once the
    /// binding has pushed it. Valid indices are 0 to 49. An out-of-range index and a false flag
    /// both return false, so the result alone cannot tell them apart.
    /// </summary>
    public bool GetFlag(int ProlongedDataIndex)
    {
        // Each case reads one instance getter, which calls GetValue on this control. No array or
        // dictionary backs the mapping. Adding a flag therefore needs a new property pair, a Bind
        // line in the constructor and a new case here.
        switch (ProlongedDataIndex)
        {
            // Example: GetFlag(0) matches this case and returns QYearAverageFlag, which is true
            // only while the bound view-model value ProlongedDataTypeFlag_QYearAverage is true.
            case 0:
                return QYearAverageFlag;
            case 1:
                return QMomentYearMaxFlag;
            case 2:
                return QMomentYearMinFlag;
            case 3:
                return QMomentSummerMinFlag;
            case 4:
                return QMomentWinterMinFlag;
            case 5:
                return QMonthYearMinAverageFlag;
            case 6:
                return QMonthSummerMinAverageFlag;
            case 7:
                return QMonthWinterMinAverageFlag;
            case 8:
                return Q30DaysYearMinFlag;
            case 9:
                return Q30DaysSummerMinFlag;
            case 10:
                return Q30DaysWinterMinFlag;
            // Example: GetFlag(13) matches case 13 and returns QMonth_03Flag, consistent with the
            // rule that the index is the month number plus 10.
            case 11:
                return QMonth_01Flag;
            case 12:
                return QMonth_02Flag;
            case 13:
                return QMonth_03Flag;
            case 14:
                return QMonth_04Flag;
            case 15:
                return QMonth_05Flag;
            case 16:
                return QMonth_06Flag;
            case 17:
                return QMonth_07Flag;
            case 18:
                return QMonth_08Flag;
            case 19:
                return QMonth_09Flag;
            case 20:
                return QMonth_10Flag;
            case 21:
                return QMonth_11Flag;
            case 22:
                return QMonth_12Flag;
            // Cases 23 to 27 are the rain-flood flags in declaration order.
            // RainFloodRunoffDepthFlag at 26 has no Q prefix but still sits inside the same run.
            case 23:
                return QRainFloodMomentMaxFlag;
            case 24:
                return QRainFloodMaxAveragePerDayFlag;
            case 25:
                return QRainFloodBeforeFlag;
            case 26:
                return RainFloodRunoffDepthFlag;
            case 27:
                return RainFloodRunoffDepthBeforeFlag;
            case 28:
                return QSpringFloodMomentMaxFlag;
            case 29:
                return QSpringFloodMaxAveragePerDayFlag;
            case 30:
                return SpringFloodRunoffDepthFlag;
            // The Level run starts here at 31 and ends at 43. For example, GetFlag(40) returns
            // LevelGlaciationMaxFlag and GetFlag(43) returns LevelAutumnIceDriftMinFlag.
            case 31:
                return LevelYearAverageFlag;
            case 32:
                return LevelYearMaxFlag;
            case 33:
                return LevelYearMinFlag;
            case 34:
                return LevelSpringIceDriftMaxFlag;
            case 35:
                return LevelSpringIceDriftMinFlag;
            case 36:
                return LevelOpenWaterMaxFlag;
            case 37:
                return LevelOpenWaterMinFlag;
            case 38:
                return LevelIceHighFlag;
            case 39:
                return LevelIceLowFlag;
            case 40:
                return LevelGlaciationMaxFlag;
            case 41:
                return LevelGlaciationMinFlag;
            case 42:
                return LevelAutumnIceDriftMaxFlag;
            case 43:
                return LevelAutumnIceDriftMinFlag;
            // Index 44 is the single IceThicknessMax flag, between the Level run and the UserValue
            // run.
            case 44:
                return IceThicknessMaxFlag;
            // The UserValue run starts here: GetFlag(45) returns UserValue_1Flag and GetFlag(47)
            // returns UserValue_3Flag.
            case 45:
                return UserValue_1Flag;
            case 46:
                return UserValue_2Flag;
            case 47:
                return UserValue_3Flag;
            case 48:
                return UserValue_4Flag;
            // Index 49 is the last valid one; GetFlag(50) falls through to the default case.
            case 49:
                return UserValue_5Flag;
            // Any index outside 0 to 49, including a negative one such as -1, returns false
            // instead of throwing. That is the same answer a false or never-bound flag gives.
            default:
                return false;
        }
    }
}

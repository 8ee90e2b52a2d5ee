/*
 * Packages a named method call (target object, target type, method name and argument array) with a
 * SkillInformType. When no target is given, the PlayManager instance and type are used. The params
 * constructor sizes the argument array from PlayManager's public method of that name and then
 * delegates to the main constructor.
 */
using System;

[System.Serializable]
public class InformData
{
    public SkillInformType skillInformType;
    public object targetObj;
    public Type targetType;

    public string methodName;
    public object[] param;

    public InformData(SkillInformType skillInformType_, string methodName_, object[] param_, Type targetType_ = null, object targetObj_ = null)
    {
        this.skillInformType = skillInformType_;
        this.methodName = methodName_;
        this.param = param_;

        // A null type falls back to typeof(PlayManager), matching the default object chosen below.
        if(targetType_ == null) {
            this.targetType = typeof(PlayManager);
        }
        else {
            this.targetType = targetType_;
        }

        if(targetObj_ == null) {
            this.targetObj = PlayManager.Instance;
        }
        else {
            this.targetObj = targetObj_;
        }
    }

    /// <summary>
    /// Loose form for PlayManager's Str_ methods: the leading arguments only; the ones left out and
    /// the four ref slots (filled by SumB2A) stay null.
    /// </summary>
    public InformData(SkillInformType skillInformType_, string methodName_, params object[] args_)
        : this(skillInformType_, methodName_, PadParam(methodName_, args_), null, null)
    {
    }

    /// <summary>
    /// Returns args_ unchanged when no public PlayManager method has that name, or when args_
    /// already has at least as many entries as the method has parameters. Otherwise it copies args_
    /// into the front of a new array of the method's length: two args for a six-parameter method
    /// give six slots, with the last four null.
    /// </summary>
    static object[] PadParam(string methodName_, object[] args_)
    {
        var method = typeof(PlayManager).GetMethod(methodName_);
        if (method == null || method.GetParameters().Length <= args_.Length)
            return args_;
        var param = new object[method.GetParameters().Length];
        args_.CopyTo(param, 0);
        return param;
    }
}

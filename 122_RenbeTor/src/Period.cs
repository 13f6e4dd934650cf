/*
 * Supplies the Irony runtime for the period-selection language. Only int, PeriodList and bool take
 * part as base types, and each gets a converter to string. The operator table is rebuilt to hold
 * boolean and/or, integer comparisons and the int-in-PeriodList membership test. Through
 * IRuntimeData it also hands AST nodes the external runtime and gather source given to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Irony.Interpreter;
using Irony.Parsing;

namespace RenbeTor
{
  internal class Period: LanguageRuntime, IRuntimeData
  {
    public IExternalRuntime ExternalRuntime { get; private set; }
    public IGatherSource GatherSource { get; private set; }
    /// <summary>
    /// Always null for this runtime: period conditions carry no conditional rows.
    /// </summary>
    public List<string[]> ConditionalRows
    {
      get { return null; }
    }

    /// <summary>
    /// Always false: a period condition never spans periods.
    /// </summary>
    public bool IsCrossPeriod
    {
      get { return false; }
    }

    public Period(LanguageData language, IExternalRuntime externalRuntime, IGatherSource gatherSource) : base(language)
    {
      ExternalRuntime = externalRuntime;
      GatherSource = gatherSource;
    }
    public override void InitBaseTypeList()
    {
      // The default Irony list is cleared so that only the three types below take part in operand
      // typing.
      BaseTypeSequence.Clear();
      BaseTypeSequence.AddRange(new[] {typeof(int), typeof(PeriodList), typeof(bool)});
    }

    public override void InitTypeConverters()
    {
      var stringType = typeof(string);
      // Any type in the sequence other than string gets a converter to string.
      foreach (var type in BaseTypeSequence)
        if (type != stringType)
          TypeConverters.Add(type, stringType, ConvertAnyToString);
    }

    public override void InitOperatorImplementations()
    {
      // A fresh table replaces the inherited one, so only the operators added below can be
      // dispatched.
      _baseOperatorImplementations = new OperatorImplementationTable();
      //Логические операторы.
      AddImplementation("and", typeof(bool), (x, y) => !((bool)x) ? false : (bool)y ? true : false);
      AddImplementation("or", typeof(bool), (x, y) => (bool)x ? true : (bool)y ? true : false);

      //Арифметические операторы.
      AddImplementation("<", typeof(int), (x, y) => (int)x < (int)y, BoolResultConverter);
      AddImplementation(">", typeof(int), (x, y) => (int)x > (int)y, BoolResultConverter);
      AddImplementation("<=", typeof(int), (x, y) => (int)x <= (int)y, BoolResultConverter);
      AddImplementation(">=", typeof(int), (x, y) => (int)x >= (int)y, BoolResultConverter);
      AddImplementation("=", typeof(int), (x, y) => (int)x == (int)y, BoolResultConverter);
      AddImplementation("<>", typeof(int), (x, y) => (int)x != (int)y, BoolResultConverter);
      // The only mixed-type operator: the key pairs int with PeriodList, and y is read through its
      // List<int> base, e.g. 3 in (2,3) gives true.
      AddImplementation("in", typeof(int), typeof(PeriodList), (x, y) => ((List<int>)y).Contains((int)x), BoolResultConverter);
    }

    /// <summary>
    /// Builds the dispatch key from two possibly different argument types, which the single-type
    /// overloads above cannot express; arg1Type is passed as the implementation type and no
    /// argument converters are set.
    /// </summary>
    protected void AddImplementation(string op, Type arg1Type, Type arg2Type, BinaryOperatorMethod baseMethod, TypeConverter resultConverter)
    {
      var key = OperatorDispatchKey.CreateFromTypes(op, arg1Type, arg2Type);
      var imp = new OperatorImplementation(key, arg1Type, baseMethod, null, null, resultConverter);
      _baseOperatorImplementations.Add(key, imp);
    }
  }
}

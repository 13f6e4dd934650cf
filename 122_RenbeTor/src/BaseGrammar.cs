/*
 * Grammar base that runs an already parsed tree through an Irony ScriptInterpreter and returns the
 * interpreter's last result.
 */
using Irony.Parsing;
using Irony.Interpreter;
using Irony.Ast;
using System.Collections.Generic;

namespace RenbeTor
{
    class BaseGrammar : Grammar
    {
        LanguageData _languageData;
        private readonly object _createLanguageDataSyncObj = new object();
        public IExternalRuntime _externalRuntime;
        protected IArithmeticSetup _arithmeticSetup;
        protected bool _weak;
        protected IGatherSource _gatherSource;
        protected List<string[]> _conditionalRows;
        protected bool _isCrossPeriod;
        public BaseGrammar()
            : base(false)
        {

        }

        /// <summary>
        /// Each call overwrites the external runtime, arithmetic setup, weak flag, gather source,
        /// conditional rows and cross-period flag stored on this instance, so these fields always
        /// hold the settings of the most recent run.
        /// </summary>
        public object Run(ParseTree parsedTree, IExternalRuntime externalRuntime, IArithmeticSetup arithmeticSetup, bool weak, IGatherSource gatherSource, List<string[]> conditionalRows,bool isCrossPeriod)
        {
            // LanguageData is built once on the first run and reused for later interpreters.
            if (_languageData == null)
                _languageData = new LanguageData(this);
            _externalRuntime = externalRuntime;
            _arithmeticSetup = arithmeticSetup;
            _weak = weak;
            _gatherSource = gatherSource;
            _conditionalRows = conditionalRows;
            _isCrossPeriod = isCrossPeriod;
            var interpreter = new ScriptInterpreter(_languageData);
            interpreter.Evaluate(parsedTree);
            return interpreter.EvaluationContext.LastResult;
       }
    }
}

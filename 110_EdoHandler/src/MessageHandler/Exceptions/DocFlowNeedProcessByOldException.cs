/*
 * Carries a doc flow id and signals, in its message, that this doc flow should be processed the
 * old way.
 */
using System;

namespace EdoHandler.MessageHandler.Exceptions
{
    
    public class DocFlowNeedProcessByOldException : Exception
    {
        public DocFlowNeedProcessByOldException(string docFlowId) : base(
            $"Документооборот {docFlowId} следует обработать по старому!")
        {
            
        }
        
    }
}

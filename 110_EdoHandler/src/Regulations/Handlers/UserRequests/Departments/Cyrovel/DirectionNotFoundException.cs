/*
 * Thrown by CyrovelDirectionInfoGenerator when no direction matches a Togs; the message names that
 * Togs.
 */
using System;

namespace EdoHandler.Regulations.Handlers.UserRequests.Departments.Cyrovel
{
    internal class DirectionNotFoundException : Exception
    {
        public DirectionNotFoundException(string togs)
            : base($"Направление обмена с ТОГС {togs} не найдено!")
        {
        }
    }
}

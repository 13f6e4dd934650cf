/*
 * Keeps one location finder per department type, taken from the ILocationFinderDep implementations
 * passed to the constructor, and returns it by department. The class is internal, so code outside
 * its assembly reaches it only through ILocationFinderFactory.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.LocationFinder;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Factories.Handlers
{
    internal class LocationFinderFactory : ILocationFinderFactory
    {
        private readonly IDictionary<DepartmentType, ILocationFinder> _locationFinders;

        public LocationFinderFactory(IEnumerable<ILocationFinderDep> locationFinders)
        {
            _locationFinders = new Dictionary<DepartmentType, ILocationFinder>();
            InitFactory(locationFinders);
        }

        public ILocationFinder GetFinder(DepartmentType departmentType)
        {
            // Missing and duplicate keys both surface as ArgumentException here. The department is
            // formatted into the message through its ToString, not its Name.
            if (!_locationFinders.ContainsKey(departmentType))
                throw new ArgumentException(string.Format("Попытка запроса данных из фабрики [{0}] по ключу [{1}]", nameof(LocationFinderFactory), departmentType));

            return _locationFinders[departmentType];
        }

        private void InitFactory(IEnumerable<ILocationFinderDep> locationFindersDep)
        {
            foreach (var locationFinderDep in locationFindersDep)
            {
                // The check runs before Add, so a repeated department produces this message rather
                // than Add's own exception.
                if (_locationFinders.ContainsKey(locationFinderDep.SupportDepartmentType))
                    throw new ArgumentException(string.Format("Дублирование ключей в фабрике [{0}] по значению [{1}]", nameof(LocationFinderFactory), locationFinderDep.SupportDepartmentType));

                _locationFinders.Add(locationFinderDep.SupportDepartmentType, locationFinderDep);
            }
        }
    }
}

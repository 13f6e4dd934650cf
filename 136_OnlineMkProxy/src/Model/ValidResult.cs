/*
 * Plain data carrier for one validation outcome. It implements both IValidResult and IResultBase,
 * so one instance can be passed wherever either is expected.
 */
using System;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using OnlineMK.Models.Common.Enum;

namespace OnlineMkProxy.Model
{
	/// <summary>
	/// Holds no logic; every property has a public setter and keeps its default until assigned.
	/// </summary>
	internal class ValidResult : IValidResult, IResultBase
	{
		/// <inheritdoc />
		public string OnlineMkResult { get; set; }
		/// <inheritdoc />
		public Guid ValidationId { get; set; }
		/// <inheritdoc />
		public bool IsValidSuccess { get; set; }

		/// <inheritdoc />
		public bool DisableAnotherCallForSession { get; set; }

		/// <inheritdoc />
		public ValidResultSrc ValidResultDesc { get; set; }

		/// <inheritdoc />
		public string ErrorText { get; set; }
	}
}

/*
 * Turns the ratio of current to ideal key income into a population moral level each time
 * PlayerIncomeChangedSignal fires, then raises OnMoralChangedSignal. The ratio is rounded to a
 * whole percentage and matched against the inclusive ranges held as keys of _incomeToPopulation.
 * The signal is dispatched after every income change, whether or not the moral changed, and before
 * the first change the moral is the enum's default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Player.Signals;
using strange.extensions.signal.impl;

namespace BoardKings.PopulationMoral
{
	public class PopulationMoralService : IPopulationMoralService
	{
		private class IncomePercentageRange
		{
			public float Low;
			public float End;

			/// <summary>
			/// Takes the upper bound first and the lower bound second, the reverse of the field
			/// order, so new IncomePercentageRange(99, 89) covers 89 to 99.
			/// </summary>
			public IncomePercentageRange(float end, float low)
			{
				Low = low;
				End = end;
			}
		}

		private readonly Signal _onMoralChangedSignal = new Signal();

		/// <summary>
		/// The range objects do not override equality, so a lookup only succeeds with the instance
		/// returned by GetIncomePercentageRange. Neighbouring ranges share their bounds (101, 99,
		/// 89, 79, 69).
		/// </summary>
		private Dictionary<IncomePercentageRange, PopulationMoralType> _incomeToPopulation =
			new Dictionary<IncomePercentageRange, PopulationMoralType>
			{
				{new IncomePercentageRange(1000f, 101), PopulationMoralType.Overjoyed},
				{new IncomePercentageRange(101, 99), PopulationMoralType.Satisfied},
				{new IncomePercentageRange(99, 89), PopulationMoralType.Apathetic},
				{new IncomePercentageRange(89, 79), PopulationMoralType.Worried},
				{new IncomePercentageRange(79, 69), PopulationMoralType.Upset},
				{new IncomePercentageRange(69, -1), PopulationMoralType.Angry}
			};

		private PopulationMoralType _currentPopulationMoral;
		private float _currentIncomePercentage;
		
		[Inject]
		public IResourcesModel ResourcesModel { get; private set; }

		[Inject]
		public PlayerIncomeChangedSignal PlayerIncomeChangedSignal { get; private set; }

		public Signal OnMoralChangedSignal { get { return _onMoralChangedSignal; } }

		public PopulationMoralType PopulationMoral { get { return _currentPopulationMoral; } }

		public float CurrentIncomePercentage { get { return _currentIncomePercentage; } }
		
		[PostConstruct]
		public void Initialize()
		{
			PlayerIncomeChangedSignal.AddListener(OnPlayerIncomeChanged);
		}

		private void OnPlayerIncomeChanged()
		{
			CalculateIncomePercentage();
			UpdateMoral();
			OnMoralChangedSignal.Dispatch();
		}

		private void CalculateIncomePercentage()
		{
			if (ResourcesModel.IdealIncome.Keys == 0)
			{
				// With zero ideal income the ratio is taken as 100 percent, which falls in the 99
				// to 101 range.
				_currentIncomePercentage = 100;
			}
			else
			{
				// For example, a current income of 45 keys against an ideal of 50 gives 90 after
				// rounding, which lies in the 89 to 99 range.
				_currentIncomePercentage = ResourcesModel.CurrentIncome.Keys/(float)ResourcesModel.IdealIncome.Keys * 100;
				_currentIncomePercentage = (float) Math.Round(_currentIncomePercentage);
			}
		}

		private void UpdateMoral()
		{
			IncomePercentageRange incomePercentageRange = GetIncomePercentageRange(_currentIncomePercentage);
			// A percentage outside every range (below -1 or above 1000) leaves the previous moral
			// in place.
			if(incomePercentageRange == null) return;

			_currentPopulationMoral = _incomeToPopulation[incomePercentageRange];
		}

		private IncomePercentageRange GetIncomePercentageRange(float incomePercentage)
		{
			// A value on a shared bound such as 99 matches two ranges, and FirstOrDefault takes
			// whichever the dictionary enumerates first.
			return _incomeToPopulation.Keys.FirstOrDefault(
				range => incomePercentage >= range.Low && incomePercentage <= range.End);
		}
	}
}

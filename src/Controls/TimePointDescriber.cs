using System;
using System.Globalization;

namespace OpenPhotoAlbum.Controls
{
	/// <summary>
	/// 특정 시각 지점을 기술하는 역할을 가집니다. 
	/// </summary>
	public class TimePointDescriber
	{
		private string _formatYears;
		private string _formatYear;
		private string _formatMonths;
		private string _formatMonth;
		private string _formatWeeks;
		private string _formatWeek;
		private string _formatDays;
		private string _formatDay;
		private string _formatHours;
		private string _formatHour;
		private string _formatMinutes;
		private string _formatJustNow;

		private const int THRESHOLD_JUST_NOW = 5;

		/// <summary>
		/// 객체를 초기화합니다.
		/// </summary>
		public TimePointDescriber(
			string formatYears,
			string formatYear,
			string formatMonths,
			string formatMonth,
			string formatWeeks,
			string formatWeek,
			string formatDays,
			string formatDay,
			string formatHours,
			string formatHour,
			string formatMinutes,
			string formatJustNow
		)
		{
			_formatYears = formatYears;
			_formatYear = formatYear;
			_formatMonths = formatMonths;
			_formatMonth = formatMonth;
			_formatWeeks = formatWeeks;
			_formatWeek = formatWeek;
			_formatDays = formatDays;
			_formatDay = formatDay;
			_formatHours = formatHours;
			_formatHour = formatHour;
			_formatMinutes = formatMinutes;
			_formatJustNow = formatJustNow;
		}

		public string Describe(DateTime timePoint)
		{
			// This overload compares against UtcNow, so timePoint must be UTC as well.
			return Describe(timePoint, DateTime.UtcNow);
		}

		public string Describe(DateTime timePoint, DateTime now)
		{
			// A point later than now throws rather than describing a negative span.
			if (timePoint.CompareTo(now) > 0)
			{
				throw new InvalidTimePointException();
			}

			TimeSpan timeSpan = now.Subtract(timePoint);

			// Integer division, e.g. 800 days gives 800 / 365 = 2 years.
			if (timeSpan.TotalDays >= 2 * 365)
			{ return string.Format(CultureInfo.CurrentCulture, _formatYears, (int)timeSpan.TotalDays / 365); }

			// Anything from 365 to 729 days reads as a single year.
			if (timeSpan.TotalDays >= 365)
			{ return string.Format(CultureInfo.CurrentCulture, _formatYear, 1); }
			//
			// 365 - (30 * 12) = 5일이 남는데, 5일 모자라지만 두 달이라고 표현하자.
			//
			if (timeSpan.TotalDays >= 2 * 30)
			{ return string.Format(CultureInfo.CurrentCulture, _formatMonths, (int)timeSpan.TotalDays / 30); }

			if (timeSpan.TotalDays >= 30)
			{ return string.Format(CultureInfo.CurrentCulture, _formatMonth, 1); }
			//
			// 이 시점에서는 한달을 넘는 경우는 없다. 이 다음의 단위는 주 단위가 된다.
			//
			if (timeSpan.TotalDays >= 2 * 7)
			{ return string.Format(CultureInfo.CurrentCulture, _formatWeeks, (int)timeSpan.TotalDays / 7); }
			//
			// 2주는 아닌 7일 이상인데, 적당히 모자라고 남는 게 있어도 1주일이라고 하려면 10일부터 그렇게 하면 될 듯한데,
			// 결과적으로 (int)(10.0 / 7) == 1 이 되므로 7로 바로 직행 가능.
			//
			if (timeSpan.TotalDays >= 7)
			{ return string.Format(CultureInfo.CurrentCulture, _formatWeek, 1); }
			//
			// 1주를 넘는 경우는 이제 없으며, 단위도 일 단위로 또 떨어지는 시점이 된다.
			//
			if (timeSpan.TotalDays >= 2)
			{ return string.Format(CultureInfo.CurrentCulture, _formatDays, (int)timeSpan.TotalDays); }

			if (timeSpan.TotalDays >= 1)
			{ return string.Format(CultureInfo.CurrentCulture, _formatDay, 1); }
			//
			// 여기서부터 하루이내 단위 기술.
			//
			if (timeSpan.TotalHours >= 2)
			{ return string.Format(CultureInfo.CurrentCulture, _formatHours, (int)timeSpan.TotalHours); }

			if (timeSpan.TotalHours >= 1)
			{ return string.Format(CultureInfo.CurrentCulture, _formatHour, 1); }


			// Below five minutes the just-now text is returned unformatted. Above that, minutes
			// are truncated, e.g. 59.9 reads as 59.
			if (timeSpan.TotalMinutes >= THRESHOLD_JUST_NOW)
			{
				return string.Format(CultureInfo.CurrentCulture, _formatMinutes, (int)timeSpan.TotalMinutes);
			}

			return _formatJustNow;
		}
	}

	/// <summary>
	/// 기술할 시각 지점이 현재 시각보다 이후인 경우 발생합니다.
	/// </summary>
	public class InvalidTimePointException : Exception
	{
		public InvalidTimePointException()
		{
		}
	}
}

/*
 * A LinearLayout that edits a transaction amount with an on-screen numpad and a small
 * four-function calculator instead of the system keyboard. Init or InitWithTransaction must run
 * first: they compare the two categories' currency ids, and Inflate then builds either a two-field
 * layout, where each field hints the converted value of the other, or a single field whose cursor
 * is positioned by hand. Digits arrive through HandleNumpadBtnClick and operators through
 * HandleCalcBtnClick, and in cross-currency mode both act on whichever field has focus. Calculator
 * state (_previousValue, _resultValue, _currentOperation, _calcNeedsClear) is shared by the
 * operation methods and RoundDecimal.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Evderen.Logic.Transactions.Interfaces;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using AnalyticEventEnum = EvdeRen.Logic.AnalyticEventEnum;


namespace EvdeRen.Droid
{
	public class EditAmountView : LinearLayout
	{
		public string Amount
		{
			get { return _amountEditText.Text; }
			set { _amountEditText.Text = value; }
		}

		public string SourceAmount
		{
			// In cross-currency mode an empty field falls back to its hint, which holds the amount
			// converted from the other field, so typing only a source amount still yields a
			// destination amount. In single mode both properties read and write the same field.
			get
			{
				if (_crosscurrency)
				{
					return EditTextHelper.FormatWithCulture(!string.IsNullOrEmpty(_sourceEditText.Text) ? _sourceEditText.Text : _sourceEditText.Hint);
				}

				return EditTextHelper.FormatWithCulture(_amountEditText.Text);
			}
			set
			{
				if (_crosscurrency)
				{
					_sourceEditText.Text = value;
				}
				else
				{
					_amountEditText.Text = value;
				}
			}
		}

		public string DestinationAmount
		{
			get
			{
				if (_crosscurrency)
				{
					return EditTextHelper.FormatWithCulture(!string.IsNullOrEmpty(_destinationEditText.Text) ? _destinationEditText.Text : _destinationEditText.Hint);
				}

				return EditTextHelper.FormatWithCulture(_amountEditText.Text);
			}
			set
			{
				if (_crosscurrency)
				{
					_destinationEditText.Text = value;
				}
				else
				{
					_amountEditText.Text = value;
				}
			}
		}

		/// <summary>
		/// Starts with an empty delegate, so it can be invoked without a null check even when
		/// nobody subscribed.
		/// </summary>
		public event Action AmountChanged = delegate { };

		private ITransactionAmountValidator _amountValidator;

		private bool _crosscurrency;

		private CurrencyEditText _sourceEditText;

		private CurrencyEditText _destinationEditText;

		private EditText _amountEditText;

		private string _sourceCurrency;

		private string _destCurrency;

		/// <summary>
		/// Left operand of the pending calculation; RoundDecimal also overwrites it with every
		/// displayed result, so a shown result becomes the next left operand.
		/// </summary>
		private decimal? _previousValue;

		/// <summary>
		/// Non-null right after a chained operator, percent or equals produced a value.
		/// </summary>
		private decimal? _resultValue;

		private CalcAction _previousOperation;

		private CalcAction _currentOperation;

		/// <summary>
		/// Set after an operator is applied; the next digit then starts a new number instead of
		/// extending the shown one.
		/// </summary>
		private bool _calcNeedsClear;

		private ImageView _mathSign;

		private Activity _context;

		/// <summary>
		/// Cursor position recorded before a numpad edit; the single-field TextChanged handler uses
		/// it to place the cursor after the text is replaced.
		/// </summary>
		private int lastCursorPosition;

		/// <summary>
		/// Tells the single-field TextChanged handler to put the cursor at the end after a result
		/// is written.
		/// </summary>
		private bool afterOperation;

		public EditAmountView(Context context)
			: base(context)
		{
			Initialize(context);
		}

		public EditAmountView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize(context);
		}

		public EditAmountView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize(context);
		}

		private void Initialize(Context context)
		{
			// The context must be an Activity: the cast gives null otherwise and the next line
			// would throw.
			_context = context as Activity;
			// Keeps the system keyboard hidden because all input comes from the numpad.
			_context.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
			_amountValidator = IoCContainer.Container.Resolve<ITransactionAmountValidator>();
		}

		public void Init(Category sourceCategory, Category destinationCategory)
		{
			_crosscurrency = sourceCategory.CurrencyId != destinationCategory.CurrencyId;
			_sourceCurrency = sourceCategory.CurrencyId;
			_destCurrency = destinationCategory.CurrencyId;
			Inflate(sourceCategory.CurrencyId, destinationCategory.CurrencyId);
		}

		private void Inflate(string sourceCurrency, string destCurrency, string sourceAmount = "", string destAmount = "")
		{
			// Clearing first lets Inflate run again, e.g. Init followed by InitWithTransaction,
			// without stacking layouts.
			RemoveAllViews();
			LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
			if (_crosscurrency)
			{
				inflater.Inflate(Resource.Layout.part_twoway_transaction_amount, this);
				_sourceEditText = FindViewById<CurrencyEditText>(Resource.Id.etSourceAmount);
				_destinationEditText = FindViewById<CurrencyEditText>(Resource.Id.etDestinationAmount);
				_sourceEditText.SetCurrency(sourceCurrency);
				_destinationEditText.SetCurrency(destCurrency);
				_sourceEditText.Hint = _destinationEditText.Hint = string.Empty;
				_sourceEditText.Typeface = _destinationEditText.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Thin.ttf");
				// Prefills only when both amounts are supplied, so a fresh transaction starts with
				// empty fields.
				if (!string.IsNullOrEmpty(sourceAmount) && !string.IsNullOrEmpty(destAmount))
				{
					_sourceEditText.Text = sourceAmount;
					_destinationEditText.Text = destAmount;
				}

				// Converts the typed source amount into the destination currency and shows it,
				// rounded to two decimals, as the destination hint; unparseable or empty text
				// counts as 0. The currencies are captured from Inflate's parameters.
				_sourceEditText.TextChanged += (sender, e) =>
				{
					try
					{
						var sourceAmount = AmountValidator.GetDecimalValue(_sourceEditText.Text) ?? 0.0M;

						var result = IoCContainer.Container.Resolve<ICurrencyService>()
							.ConvertToAnotherCurrency(sourceAmount, sourceCurrency, destCurrency);
						result = Math.Round(result, 2);
						_destinationEditText.Hint = result.ToString(Text.CurrentCultureInfo);
					}
					catch (ArithmeticException)
					{
						_destinationEditText.Text = string.Empty;
					}

					// The other field is rescaled only while it is empty, because only then is its
					// hint what is displayed.
					EditTextHelper.ScaleTextSize(_sourceEditText, 34, 16);
					if (string.IsNullOrEmpty(_destinationEditText.Text))
					{
						EditTextHelper.ScaleTextSize(_destinationEditText, 34, 16);
					}

					AmountChanged();
				};

				_destinationEditText.TextChanged += (sender, e) =>
				{
					try
					{
						var destAmount = AmountValidator.GetDecimalValue(_destinationEditText.Text) ?? 0.0M;

						var result = IoCContainer.Container.Resolve<ICurrencyService>()
							.ConvertToAnotherCurrency(destAmount, destCurrency, sourceCurrency);
						result = Math.Round(result, 2);
						_sourceEditText.Hint = result.ToString(Text.CurrentCultureInfo);
					}
					catch (ArithmeticException)
					{
						_destinationEditText.Text = string.Empty;
					}

					EditTextHelper.ScaleTextSize(_destinationEditText, 34, 16);
					if (string.IsNullOrEmpty(_sourceEditText.Text))
					{
						EditTextHelper.ScaleTextSize(_sourceEditText, 34, 16);
					}

					AmountChanged();
				};
				// Drops operands left from a previous layout so a calculation never spans two
				// inflations.
				ResetCalculator();
				_mathSign = FindViewById<ImageView>(Resource.Id.ivMathSigns);
				_sourceEditText.RequestFocus();
				// Returns so the single-field setup below is skipped.
				return;
			}

			inflater.Inflate(Resource.Layout.part_edit_amount, this);
			_amountEditText = FindViewById<EditText>(Resource.Id.etAmount);
			_amountEditText.Text = string.Empty;
			// InputTypes.Null is kept only before Jelly Bean; from Jelly Bean on, text input with
			// ShowSoftInputOnFocus off keeps the keyboard away while the cursor still works.
			_amountEditText.InputType = InputTypes.Null;
			if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
			{
				_amountEditText.InputType = InputTypes.ClassText;
				_amountEditText.ShowSoftInputOnFocus = false;
			}

			_amountEditText.SetCursorVisible(true);
			_amountEditText.SetTextIsSelectable(false);
			_amountEditText.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Thin.ttf");
			_amountEditText.SetTextSize(ComplexUnitType.Dip, 60f);
			_mathSign = FindViewById<ImageView>(Resource.Id.ivMathSigns);
			// Assigning Text replaces the whole string, so BeforeCount is the old length and
			// AfterCount the new one. On insertion the cursor goes one past lastCursorPosition,
			// e.g. "12" with cursor 1 plus digit 5 gives "152" and cursor 2; an empty field puts
			// it at the end. On deletion it moves one back, clamped at 0.
			_amountEditText.TextChanged += (sender, e) =>
			{
				// Empty text returns early, so clearing the field does not raise AmountChanged.
				if (string.IsNullOrEmpty(e.Text.ToString()))
				{
					return;
				}

				if (afterOperation)
				{
					_amountEditText.SetSelection(_amountEditText.Length());
					afterOperation = false;
				}
				else if (e.BeforeCount < e.AfterCount)
				{
					var selection = e.BeforeCount == 0 ? _amountEditText.Length() : lastCursorPosition + 1;
					_amountEditText.SetSelection(selection <= _amountEditText.Length() ? selection : _amountEditText.Length());
				}
				else if (e.BeforeCount > e.AfterCount)
				{
					var selection = lastCursorPosition - 1;
					_amountEditText.SetSelection(selection >= 0 ? selection : 0);
				}
				else
				{
					_amountEditText.SetSelection(_amountEditText.Length());
				}

				AmountChanged();
			};

			var currencyTextView = FindViewById<TextView>(Resource.Id.tvCurrencySign);
			currencyTextView.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");
			currencyTextView.Text = _sourceCurrency;
			ResetCalculator();
		}

		public void HandleNumpadBtnClick(CalcAction action)
		{
			Console.WriteLine($"EditAmount View NumpadBtn CLick {((int) action).ToString()}");
			// In cross-currency mode the target is whichever view has focus; the cast gives null
			// if that view is not an EditText.
			var currentEdit = _crosscurrency ? _context.CurrentFocus as EditText : _amountEditText;
			var currentText = currentEdit.Text;
			var separator = Text.CurrentNumberFormat.NumberDecimalSeparator;
			switch (action)
			{
				case CalcAction.Comma:
					{
						// Adds the separator only once and always at the end, whatever the cursor
						// position.
						if (currentText.IndexOf(separator) == -1)
						{
							lastCursorPosition = currentEdit.Length() + 1;
							currentEdit.Text = currentEdit.Text + separator;
						}

						break;
					}
				case CalcAction.Backspace:
                    {
                        // Cross-currency fields lose their last character; the single field loses
                        // the character before the cursor, e.g. "125" with cursor 2 becomes "15".
                        if (currentEdit.Text.Length > 0)
                        {
                            lastCursorPosition = currentEdit.SelectionStart;
                            if (_crosscurrency)
                            {
                                currentEdit.Text = currentEdit.Text.Remove(currentEdit.Text.Length - 1);
                            }
                            else
                            {
                                var selection = lastCursorPosition - 1;
                                if (selection >= 0 && selection <= currentEdit.Length())
                                {
                                    currentEdit.Text = currentEdit.Text.Remove(selection, 1);
                                }
                            }
                        }

						break;
					}
				default:
				{
					// First digit after an operator replaces the shown result rather than
					// appending to it.
					if (_calcNeedsClear)
					{
						lastCursorPosition = 0;
						currentEdit.Text = string.Empty;
						currentText = string.Empty;
						_calcNeedsClear = false;
						_resultValue = null;
					}
					var separatorIndex = currentText.IndexOf(separator, StringComparison.InvariantCulture);
					// Caps the fraction at two digits: a digit is accepted when there is no
					// separator, when fewer than two digits follow it ("3.4": index 1, length 3, 1
					// <= 1), or in single mode when the cursor is in the integer part. "3.45" with
					// the cursor at the end is rejected.
					if (separatorIndex == -1 || currentText.Length - 2 <= separatorIndex ||
						(!_crosscurrency && currentEdit.SelectionStart <= separatorIndex))
					{
						lastCursorPosition = currentEdit.SelectionStart;
						if (action == CalcAction.Zero)
						{
							// Blocks a leading zero in front of existing digits and a second zero
							// after a lone "0".
							if (!_crosscurrency && currentEdit.SelectionStart == 0 && !string.IsNullOrEmpty(currentText))
							{
								return;
							}
							if (currentText.Equals("0"))
							{
								return;
							}
							AddText(currentText, currentEdit, action);
						}
						else
						{
							// A lone "0" is replaced by the new digit instead of producing "05".
							if (currentText.Length == 1 && currentText.Equals("0"))
							{
								currentText = string.Empty;
								lastCursorPosition = 0;
							}
							AddText(currentText, currentEdit, action);
						}
                    }
                    break;
                }
            }
        }

		/// <summary>
		/// The digit text is the enum's integer value, so digit actions must be numbered 0 to 9.
		/// Cross-currency fields append; the single field inserts at lastCursorPosition.
		/// </summary>
		private void AddText(string currentText, EditText currentEditText, CalcAction action)
		{
			if (_crosscurrency)
			{
				currentEditText.Text = currentText + ((int)action).ToString();

			}
			else {
				currentText = currentText.Insert(lastCursorPosition, ((int)action).ToString());
				currentEditText.Text = currentText;
			}
		}

		public void ClearAll()
		{
			lastCursorPosition = 0;
			(_crosscurrency ? _context.CurrentFocus as EditText : _amountEditText).Text = string.Empty;
			_calcNeedsClear = false;
			_resultValue = null;
		}

		public void HandleCalcBtnClick(CalcAction action)
		{
			Console.WriteLine($"EditAmount View CalcBtn CLick {action.ToString()}");
			// Set before any branch so the cursor lands at the end of whatever result is written.
			afterOperation = true;
			switch (action)
			{
				case CalcAction.Addition:
				case CalcAction.Substraction:
				case CalcAction.Multiplication:
				case CalcAction.Division:
					UpdateSignVisibility(action);
					PerformCalculatorOperation(action);
					break;
				case CalcAction.Percent:
					IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.TxPercentageTapped);
					UpdateSignVisibility(action, true);
					PerfomPercentOperation();
					break;
				case CalcAction.Result:
					UpdateSignVisibility(action, true);
					PerfomResultOperation();
					break;
			}
		}

		/// <summary>
		/// When a left operand exists and no result is pending, the pending operation is applied
		/// first, so 5 + 3 × shows 8 and 8 becomes the left operand; otherwise the shown value
		/// becomes the left operand. An empty field falls back to its hint. If nothing parses, only
		/// the operator changes.
		/// </summary>
		private void PerformCalculatorOperation(CalcAction operation)
		{
			var currentEdit = _crosscurrency ? _context.CurrentFocus as EditText : _amountEditText;
			var currentValue = AmountValidator.GetDecimalValue(currentEdit.Text != string.Empty ? currentEdit.Text : currentEdit.Hint);
			_previousOperation = _currentOperation;
			if (currentValue.HasValue)
			{
				if (_previousValue.HasValue && !_resultValue.HasValue)
				{
					ApplyLastOperation(currentValue.Value);
				}
				else
				{
					_previousValue = currentValue.Value;
				}

				_calcNeedsClear = true;
			}

			_currentOperation = operation;
		}

		private void PerfomPercentOperation()
		{
			var percentValue = 100;
			var currentEdit = _crosscurrency ? _context.CurrentFocus as EditText : _amountEditText;
			var currentValue = AmountValidator.GetDecimalValue(currentEdit.Text);

			if (!currentValue.HasValue)
			{
				return;
			}

			// With no left operand, or right after another percent, the value is simply divided by
			// 100: 50 gives 0.5.
			if (!_previousValue.HasValue || !_previousValue.HasValue || _previousOperation == CalcAction.Percent)
			{
				_resultValue = currentValue / 100.0M;
			}
			else
			{
				// With a pending operation the value is a percent of the left operand: 200 + 10
				// gives 220, 200 − 10 gives 180, 200 × 10 gives 20, 200 ÷ 10 gives 2000. A zero
				// divisor leaves _resultValue unchanged.
				var currentOp = _currentOperation;
				switch (currentOp)
				{
					case CalcAction.Addition:
						_resultValue = _previousValue.Value + ((_previousValue.Value / 100) * currentValue);
						break;
					case CalcAction.Substraction:
						_resultValue = _previousValue.Value - ((_previousValue.Value / 100) * currentValue);
						break;
					case CalcAction.Multiplication:
						_resultValue = _previousValue.Value * (currentValue / percentValue);
						break;
					case CalcAction.Division:
						if (currentValue == 0.0M)
						{
							break;
						}

						_resultValue = _previousValue.Value / (currentValue / percentValue);
						break;
					case CalcAction.Percent:
						_resultValue = currentValue / 100.0M * _previousValue.Value;
						break;
					default:
						_resultValue = _previousValue.Value;
						break;
				}
			}

			// Marks percent as both current and previous, so a following percent takes the plain
			// divide-by-100 path.
			_currentOperation = CalcAction.Percent;
			_previousOperation = _currentOperation;
			var result = string.Empty;
			if (_resultValue != null)
			{ 
			result =  RoundDecimal(_resultValue.Value); 
			}
			
			if (!string.IsNullOrEmpty(result))
			{
				currentEdit.Text = result;
			}
		}

		private void PerfomResultOperation()
		{
			var currentEdit = _crosscurrency ? _context.CurrentFocus as EditText : _amountEditText;
			var currentValue = AmountValidator.GetDecimalValue(currentEdit.Text);
			// Both branches apply _currentOperation with _previousValue as left operand and show
			// the rounded result, then clear the calculator so the next entry starts fresh; e.g.
			// 12 − 5 = shows 7.
			if (_resultValue.HasValue)
			{
				ApplyLastOperation(_resultValue.Value); //second press of equals
				ClearAfterResultOperation();
			}
			else if (currentValue.HasValue && _previousValue.HasValue && _currentOperation != CalcAction.None)
			{
				ApplyLastOperation(currentValue.Value); //first press of equals
				ClearAfterResultOperation();
				return;
			}

			// With no right operand the left operand is shown unchanged and kept as the result.
			if (!currentValue.HasValue && _currentOperation != CalcAction.None
				&& _previousValue.HasValue) //if second value is null apply previous operation on itself
			{
				var result = _previousValue.Value;
				var roundedResult = RoundDecimal(result);
				if (!string.IsNullOrEmpty(roundedResult))
				{
					lastCursorPosition = roundedResult.Length - 1;
					currentEdit.Text = roundedResult;
				}

				_resultValue = result;
			}
		}

		/// <summary>
		/// Called after equals so a following operator does not chain onto the finished
		/// calculation.
		/// </summary>
		private void ClearAfterResultOperation()
		{
			_currentOperation = CalcAction.None;
			_previousValue = null;
			_resultValue = null;
		}

		private void ResetCalculator()
		{
			_calcNeedsClear = false;
			_previousValue = _resultValue = null;
			_currentOperation = CalcAction.None;
		}

		/// <summary>
		/// Writes the rounded result to the field and records it as _resultValue; RoundDecimal also
		/// makes it the new left operand.
		/// </summary>
		private void ApplyLastOperation(decimal amount)
		{
			afterOperation = true;
			var currentEdit = _crosscurrency ? _context.CurrentFocus as EditText : _amountEditText;
			var result = new decimal(0);
			try
			{
				switch (_currentOperation)
				{
					case CalcAction.Addition:
						result = _previousValue.Value + amount;
						break;
					case CalcAction.Substraction:
						result = _previousValue.Value - amount;
						break;
					case CalcAction.Multiplication:
						result = _previousValue.Value * amount;
						break;
					case CalcAction.Division:
						// Division by zero leaves result at 0, so the field shows "0".
						if (amount != decimal.Zero)
						{
							result = _previousValue.Value / amount;
						}
						break;
					case CalcAction.Percent:
						// Parses the field with the current culture; an empty field yields the
						// left operand.
						result = string.IsNullOrEmpty(currentEdit.Text) ? _previousValue.Value : decimal.Parse(currentEdit.Text);
						break;
					default:
						result = 0;
						break;
				}
			}
			catch (OverflowException)
			{
				// Decimal arithmetic throws OverflowException when the result is out of range; the
				// left operand is shown instead.
				result = _previousValue.Value;
			}

			var roundedResult = RoundDecimal(result);
			if (!string.IsNullOrEmpty(roundedResult))
			{
				lastCursorPosition = roundedResult.Length - 1;
				currentEdit.Text = roundedResult;
			}

			_resultValue = result;
		}

		/// <summary>
		/// Rounds to two decimals by scaling: 2.345 becomes 234.5, Math.Round on a decimal rounds
		/// half to even giving 234, and dividing back gives 2.34. An overflow while scaling returns
		/// an empty string, and callers then leave the field unchanged.
		/// </summary>
		private string RoundDecimal(decimal result)
		{
			decimal roundedResult;
			try
			{
				roundedResult = result * 100M;
			}
			catch (OverflowException)
			{
				return string.Empty;
			}

			_previousValue = Math.Round(roundedResult) / 100M;
			var stringAmount = _previousValue.Value.ToString(Text.CurrentCultureInfo);
			if (stringAmount.Contains(Text.CurrentNumberFormat.NumberDecimalSeparator))
			{
				// Trailing zeros are trimmed only when a separator is present, so 2.50 shows as
				// "2.5" while 250 keeps its zero.
				stringAmount = stringAmount.TrimEnd('0');
			}

			return stringAmount;
		}

		/// <summary>
		/// Sets the same state as Init from the transaction's categories, then fills the fields. In
		/// single mode both property setters write the same field, so the destination amount,
		/// written last, is what remains.
		/// </summary>
		public void InitWithTransaction(Transaction transaction)
		{
			var cateogryController = IoCContainer.Container.Resolve<ICategoryUiController>();
			var sourceCategory = cateogryController.Get(transaction.SourceUid);
			var destinationCategory = cateogryController.Get(transaction.DestinationUidVer2);
			_crosscurrency = sourceCategory.CurrencyId != destinationCategory.CurrencyId;
			_sourceCurrency = sourceCategory.CurrencyId;
			_destCurrency = destinationCategory.CurrencyId;

			Inflate(sourceCategory.CurrencyId,
				destinationCategory.CurrencyId,
				transaction.SourceAmount.ToString(Text.CurrentCultureInfo),
				transaction.DestinationAmount.ToString(Text.CurrentCultureInfo));
			SourceAmount = transaction.SourceAmount.ToString(Text.CurrentCultureInfo);
			DestinationAmount = transaction.DestinationAmount.ToString(Text.CurrentCultureInfo);


		}

		/// <summary>
		/// Only the flag changes; the layout is not re-inflated.
		/// </summary>
		public void Update(Category sourceCategory, Category destinationCategory)
		{
			_crosscurrency = sourceCategory.CurrencyId != destinationCategory.CurrencyId;
		}

		/// <summary>
		/// Percent and Result leave the image unchanged and only hide it; the four operators show
		/// their sign.
		/// </summary>
		private void UpdateSignVisibility(CalcAction action, bool result = false)
		{
			switch (action)
			{
				case CalcAction.Addition:
					_mathSign.SetImageResource(Resource.Drawable.sign_plus);
					break;
				case CalcAction.Substraction:
					_mathSign.SetImageResource(Resource.Drawable.sign_minus);
					break;
				case CalcAction.Multiplication:
					_mathSign.SetImageResource(Resource.Drawable.sign_mult);
					break;
				case CalcAction.Division:
					_mathSign.SetImageResource(Resource.Drawable.sign_division);
					break;
			}

			UpdateSignVisibility(result);
			// If an operator was just applied, the field is emptied and the pending result dropped
			// before the operation method runs, so that method reads an empty field.
			if (_calcNeedsClear)
			{
				afterOperation = true;
				SourceAmount = DestinationAmount = string.Empty;
				_calcNeedsClear = false;
				_resultValue = null;
			}
		}

		private void UpdateSignVisibility(bool result = false)
		{
			_mathSign.Visibility = result ? ViewStates.Gone : ViewStates.Visible;
		}
	}
}

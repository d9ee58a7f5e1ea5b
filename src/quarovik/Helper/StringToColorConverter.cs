/*
 * Turns a bound string into a Xamarin.Forms Color. Fixed keys map to white, red or lime green, and
 * any other string is read as a hex color. Conversion back to a string is not supported.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace quarovik.Helper
{
    public class StringToColorConverter : IValueConverter
    {
        public StringToColorConverter()
        {
            
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Keys are matched exactly and case-sensitively. The five card keys only break, so
            // they reach the final return of a plain object rather than a Color.
            switch (value.ToString())
			{
			    case "firstCard":
			    break;

			    case "secondCard":
			    break;

			    case "thirdCard":
			    break;
				
			    case "fourthCard":
			   		break;
				   
			    case "fifthCard":
			    break;

                case "firstCardTxt":
					     return Color.White;

                case "secondCardTxt":
					    return Color.White;

                case "thirdCardTxt":
					  return Color.White;

                case "fourthCardTxt":
					    return Color.White;

                case "fifthCardTxt":
					   return Color.White;

                case "reds1":
                        return Color.Red;

                case "reds2":
                        return Color.LimeGreen;

                case "reds3":
                        return Color.Red;

                case "reds4":
                        return Color.LimeGreen;
                
            default:
		       // Any unmatched text, for example "#FF8800", goes through Color.FromHex.
		       return Color.FromHex(value.ToString());
			}
			return new object();

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always null, because no string is rebuilt from a Color.
            return null;
        }


    }
}

/*
 * Converts banks both ways between the data model and Proto.Bank; the overload is chosen by
 * argument type.
 */
using EvdeRen.Data.Sms;

namespace EvdeRen.Logic.Sms.Converter
{
    public interface IBankConverter
    {
        Bank Convert(Proto.Bank bankProto);

        Proto.Bank Convert(Bank bank);
    }
}

/*
 * Declares string compress and decompress calls and a main-thread check.
 */
namespace BribeRia.Interfaces
{
    public interface ICommonUtilityService
    {
        string CheckandCompress(string inputstring);
        string CheckandDecompress(string inputstring);
        bool IsRunningOnMainThread();
    }

}

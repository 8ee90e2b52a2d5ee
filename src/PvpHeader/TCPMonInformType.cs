/*
 * Monster notification kinds numbered from zero, with LEN equal to their count.
 */
namespace PvpHeader
{
    public enum TcpMonInformType
    {
        MON_POP = 0,
        MON_POP_POS = 1,
        MON_RECV_DEBUFF = 2,
        MON_HIT = 3,
        MON_DIE = 4,

        LEN = 5
    }
}

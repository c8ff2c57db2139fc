/// <summary>
/// Values increase down the list, so &lt; and &gt; compare migration versions in order.
/// </summary>
public enum VerInfoMigration
{
    NOTYET          = 0,
    OCT24           = NOTYET,   // the Oct24 step migrates NOTYET saves, then leaves them NOTYET
    DEC24           = 1,
    JAN25           = 2,

    APR25                 = 20,

    MAY25                 = 30,

    JUN25_A               = 40,
    JUN25_B               = 41,
    JUN25_C               = 42,
    JUN25_D               = 43,

    OCT25_A               = 50,
    OCT25_B               = 51,
    OCT25_C               = 52,

    NOV25_A               = 60,
}

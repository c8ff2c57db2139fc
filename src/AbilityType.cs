/// <summary>
/// The inn's three abilities. OPERATION, SERVICE and FOOD are 0, 1 and 2: callers cast ints to it,
/// loop OPERATION..FOOD and index the exp icon names with it. NONE needs no ability.
/// </summary>
public enum AbilityType
{
    NONE = -1,
    OPERATION = 0,
    SERVICE,
    FOOD,
}

/// <summary>
/// Class types are the ids of the first-grade characters, 0 to 9 (WeaponBase.mustClassType holds
/// one). assassin is the first id past them, which mustClassType keeps (10) when a weapon option
/// needs no particular class, so "mustClassType &lt; assassin" reads "a class is required".
/// </summary>
public enum CharacterType
{
    assassin = 10,
}

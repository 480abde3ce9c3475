/// <summary>
/// Two atom kinds; Normal is 0 and therefore the default value.
/// </summary>
public enum AtomType {
    Normal, 
    Special
}

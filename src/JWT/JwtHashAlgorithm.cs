namespace JWT
{
    //HMAC signature, using SHA-256, SHA-384, and SHA-512 hash algorithms
    public enum JwtHashAlgorithm
    {
        /// <summary>
        /// Values 0 to 2 are fixed, so any stored or compared number stays valid when members are
        /// added at the end.
        /// </summary>
        HS256 = 0,
        HS384 = 1,
        HS512 = 2
    }
}

// Part of the stand-in for the phone: its host hooks are internal, for the host (PhoneHost) and
// the tests that drive it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PhoneHost")]
[assembly: InternalsVisibleTo("Cryp2pass.Tests")]

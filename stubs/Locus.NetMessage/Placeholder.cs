namespace Locus.NetMessage { }

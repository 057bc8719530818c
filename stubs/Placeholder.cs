// Stand-in placeholder

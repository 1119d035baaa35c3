# The ports and places this machine uses, in one place; the scripts source it.
# Web.config and tests/ValtaTo.Tests/App.config name the same ports.
DB_PORT=3307
SITE_PORT=8080
SMTP_PORT=2525

// Stand-in for Google's geocoding service: answers /maps/api/geocode/xml?address=... in the
// same XML, placing an address at the centre of its 5-digit ZIP code (npm package zipcodes).
// An address with no ZIP the package knows gets ZERO_RESULTS. It binds 127.0.0.1 on the port
// given on its command line and also answers proxy requests (the whole URL in the request line).
const http = require('http');
const zipcodes = require('zipcodes');

const port = Number(process.argv[2]);

function escapeXml(text) {
  return String(text).replace(/&/g, '&amp;').replace(/</g, '&lt;').replace(/>/g, '&gt;');
}

function geocode(address) {
  const zips = address.match(/\b\d{5}\b/g) || [];
  const place = zips.length ? zipcodes.lookup(zips[zips.length - 1]) : undefined;
  if (!place) {
    return '<GeocodeResponse>\n <status>ZERO_RESULTS</status>\n</GeocodeResponse>\n';
  }
  return '<GeocodeResponse>\n <status>OK</status>\n <result>\n' +
    `  <formatted_address>${escapeXml(`${place.city}, ${place.state} ${place.zip}, USA`)}</formatted_address>\n` +
    '  <geometry>\n' +
    `   <location>\n    <lat>${place.latitude}</lat>\n    <lng>${place.longitude}</lng>\n   </location>\n` +
    '   <location_type>APPROXIMATE</location_type>\n' +
    '  </geometry>\n </result>\n</GeocodeResponse>\n';
}

const server = http.createServer((req, res) => {
  const url = new URL(req.url, 'http://127.0.0.1');
  if (url.pathname !== '/maps/api/geocode/xml') {
    res.writeHead(404, { 'Content-Type': 'text/plain' });
    res.end('not found\n');
    return;
  }
  res.writeHead(200, { 'Content-Type': 'application/xml; charset=UTF-8' });
  res.end('<?xml version="1.0" encoding="UTF-8"?>\n' + geocode(url.searchParams.get('address') || ''));
});

server.listen(port, '127.0.0.1', () => {
  console.log(`geocode stand-in listening on 127.0.0.1:${server.address().port}`);
});
